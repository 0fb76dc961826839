using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One THR egg: it drops from where THRController starts it, falls for LifeTime seconds and hides
/// unless it is tapped first (its button calls OnClick).
/// </summary>
public class THRObject : MonoBehaviour
{
    public float FallSpeed = 300f;
    public float LifeTime = 4f;

    /// <summary>
    /// Assigned, not added, by THRController, so a reused egg reports to one handler only.
    /// </summary>
    public UnityAction<THRObject> OnTHRClicked = obj => { };

    private float _time;

    public void StartTHR(Vector2 position)
    {
        transform.position = position;
        _time = 0f;
        gameObject.SetActive(true);
        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.THRDrop);
    }

    void Update()
    {
        transform.position += Vector3.down * FallSpeed * Time.deltaTime;
        _time += Time.deltaTime;
        if (_time >= LifeTime)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.THRButton);
        OnTHRClicked(this);
        gameObject.SetActive(false);
    }
}
