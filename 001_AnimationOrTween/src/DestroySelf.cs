using UnityEngine;

/// <summary>
/// Ends an effect after timeout seconds: it is switched off, so ParticlePool can hand it out again,
/// or destroyed when UseRelease is set. Open keeps it until Close.
/// </summary>
public class DestroySelf : MonoBehaviour
{
    public enum SwitchSelf
    {
        PlayOnce,
        Open,
        Close
    }

    public float timeout = 2f;
    public bool UseRelease = false;

    SwitchSelf state = SwitchSelf.PlayOnce;
    float timer;

    void OnEnable()
    {
        timer = 0;
    }

    void Update()
    {
        if (state == SwitchSelf.Open)
            return;
        timer += Time.deltaTime;
        if (timer >= timeout)
            End();
    }

    public void ResetTime()
    {
        timer = 0;
    }

    public void SetSwitch(SwitchSelf value)
    {
        state = value;
        if (value == SwitchSelf.Close)
            End();
    }

    void End()
    {
        state = SwitchSelf.PlayOnce;
        if (UseRelease)
            Destroy(gameObject);
        else
            gameObject.SetActive(false);
    }
}
