/*
 * Drops THR objects from a pool at random horizontal positions across this object's width. A timed
 * burst starts when TapController raises OnTapMax, and a single drop happens on OnCelenganUpgrade;
 * each click's position is passed on through OnTHRClicked.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class THRController : MonoBehaviour
{
    #region Controller Variables
    public THRPool pool;
    public float ThrTime;
    public TapCounterController TapController;

    #endregion

    #region Customized Variables
    public UnityAction<Vector2> OnTHRClicked = position => { };
    public UnityAction OnBoostedTHREnded = () => { };
    private float _xMin;
    private float _xMax;
    private THRObject _thrObj;

    private float _time;
    /// <summary>
    /// Burst length in seconds, copied from ThrTime in Awake.
    /// </summary>
    private ObscuredFloat _thrTime;
    #endregion

    #region MonoBehaviour Callbacks
    private void Awake()
    {
        _thrTime = ThrTime;
    }

    private void Start()
    {
        TapController.OnTapMax += GenerateTHR;
        TapController.OnCelenganUpgrade += ThrowTHR;

        RectTransform rt = gameObject.GetComponent<RectTransform>();
        // World-space horizontal span: the rect's local edges shifted by this object's x position.
        _xMin = rt.rect.xMin + gameObject.transform.position.x;
        _xMax = rt.rect.xMax + gameObject.transform.position.x;
    }
    #endregion

    #region Public Functions
    public ObscuredBool IsBoosted { get; private set; }
    #endregion

    #region Private Functions
    private void GenerateTHR()
    {
        StartCoroutine("DropTHR");
    }

    private void Update()
    {
        _time += Time.deltaTime;
    }

    private IEnumerator DropTHR()
    {
        _time = 0f;

        // Spawns one object per second while _time is below _thrTime, then waits 1.75 seconds,
        // clears IsBoosted and raises OnBoostedTHREnded.
        while (_time < _thrTime)
        {
            _time += Time.deltaTime;

            float xNew = Random.Range(_xMin, _xMax);

            _thrObj = pool.GetPooledObject();
            _thrObj.StartTHR(new Vector2(xNew, gameObject.transform.position.y));
            // Assigning the handler replaces any handler left on the reused pooled object.
            _thrObj.OnTHRClicked = THRClicked;

            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(1.75f);

        IsBoosted = false;
        OnBoostedTHREnded();
    }

    private void ThrowTHR()
    {
        float xNew = Random.Range(_xMin, _xMax);

        _thrObj = pool.GetPooledObject();
        _thrObj.StartTHR(new Vector2(xNew, gameObject.transform.position.y));
        _thrObj.OnTHRClicked = THRClicked;
    }

    public void THRClicked(THRObject obj)
    {
        OnTHRClicked(obj.GetComponent<RectTransform>().position);
    }

    public void SetBoostedTHR()
    {
        IsBoosted = true;
    }
    #endregion
}
