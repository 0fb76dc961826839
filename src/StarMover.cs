/*
 * Scrolls a star left at Speed units per second and wraps it back to StartX at a random height
 * once it passes x -5. DeactivateStar only clears a flag, so the star finishes its current pass
 * and hides itself at the next wrap.
 */
using UnityEngine;

public class StarMover : MonoBehaviour
{
    public float Speed;
    public float StartX;
    public float Height;

    private bool _isActive = false;

    void Update()
    {
        transform.position += Vector3.left * Speed * Time.deltaTime;

        if(transform.position.x < -5f)
        {
            transform.position = new Vector3(StartX, Random.Range(-Height, Height), 0);
            if (_isActive == false)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void ActivateStar()
    {
        // Height gives a symmetric vertical range; for example, 2 gives -2 to 2.
        transform.position = new Vector3(StartX, Random.Range(-Height, Height), 0);
        gameObject.SetActive(true);
        _isActive = true;
    }

    public void DeactivateStar()
    {
        _isActive = false;
    }
}
