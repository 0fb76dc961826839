/*
 * Moves a Spine character once across the screen with a DOTween tween, facing the direction of
 * travel. Move picks a random side at Distance, flips the sign of scale.x to match, starts the
 * walk loop and tweens to the mirrored point. When the tween completes, the animation tracks are
 * cleared.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class RandomCharacterMover : MonoBehaviour
{
    public SkeletonAnimation RandomCharacter;

    public string[] RandomCharacterAnimations;

    public LebaranCharacterVoiceController LebaranVoice;

    public float SpineSpeed = 8f;
    public float Distance = 5f;

    public void Move()
    {
        // Randomize Direction
        var right = UnityEngine.Random.Range(0, 2) == 0;

        var pos = RandomCharacter.gameObject.transform.position;
        var scale = RandomCharacter.gameObject.transform.localScale;
        // Starting on the right makes scale.x positive, and starting on the left makes it
        // negative. Example: Distance 5 from the right goes from x 5 to x -5.
        if (right)
        {
            if(scale.x < 0)
            {
                scale.x *= -1;
            }
            pos.x = Distance;
        }
        else
        {
            if (scale.x > 0)
            {
                scale.x *= -1;
            }
            pos.x = -Distance;
        }
        RandomCharacter.gameObject.transform.position = pos;
        RandomCharacter.gameObject.transform.localScale = scale;

        // The end point mirrors the start on x, while y and z stay as they were.
        pos.x *= -1;

        RandomCharacter.state.SetAnimation(0, RandomCharacterAnimations[0], true);
        RandomCharacter.gameObject.transform.DOMove(pos, SpineSpeed).SetEase(Ease.Linear).OnComplete(ClearSpineAnimation);
    }

    void ClearSpineAnimation()
    {
        RandomCharacter.state.ClearTracks();
    }
}
