/*
 * Plays one of the Voice clips at random through the shared sound manager.
 */
using UnityEngine;

public class LebaranCharacterVoiceController : MonoBehaviour
{
    public AudioClip[] Voice;

    public void PlayVoice()
    {
        // The integer Range excludes its upper bound, so the index is always valid while Voice is
        // not empty.
        var index = UnityEngine.Random.Range(0, Voice.Length);
        SoundEffectManager.Instance.PlaySFX(Voice[index]);
    }
}
