/*
 * Advances a TimeOfDay minute value like a video player with Play, Pause and Stop states, and
 * reports state changes through _stateChange. If playback starts from Stop while the time is away
 * from _startTime, it first blends the time back to _startTime along _curvePlayToStart. It then
 * steps forward one minute per _secondsPerMinute seconds and stops where the time crosses
 * _startTime from below.
 */
using NordaVan.TCoreContent.TMedia.TVideo;
using UnityEngine;

public class TimeOfDayPlayer : MonoBehaviour
{
    [SerializeField]
    private TimeOfDay _timeOfDay;

    [SerializeField]
    private float _secondsPerMinute = 1f;

    [SerializeField]
    private AnimationCurve _curvePlayToStart;

    [SerializeField]
    private float _playToStartDuration = 2f;

    [SerializeField]
    private int _startTime = 600;

    [SerializeField]
    private UnityVideoPlayerControl.VideoPlayerStateArgumentEvent _stateChange;

    private float _time;
    private UnityVideoPlayerControl.VideoPlayerState _state;
    private bool _playToStart;
    private int _playToStartFrom;
    private int _playToStartTo;

    public UnityVideoPlayerControl.VideoPlayerState State
    {
        get { return _state; }
        set
        {
            if (value == _state)
                return;
            // Checks the old state: only leaving Stop while the time is off _startTime sets up the
            // return blend.
            _playToStart = _state == UnityVideoPlayerControl.VideoPlayerState.Stop;
            _playToStart &= _timeOfDay.Time != _startTime;
            _state = value;
            if (_state == UnityVideoPlayerControl.VideoPlayerState.Play && _playToStart)
            {
                _playToStartFrom = _timeOfDay.Time;
                _playToStartTo = _startTime;
            }

            if (_stateChange != null)
                _stateChange.Invoke(_state);
        }
    }

    private void Update()
    {
        if (_state != UnityVideoPlayerControl.VideoPlayerState.Play)
            return;
        _time += Time.deltaTime;
        if (_playToStart)
        {
            // _time starts at 0 in Play, so the blend lasts _playToStartDuration seconds and ends
            // once the curve value reaches 1.
            float f = _curvePlayToStart.Evaluate(Mathf.Min(1f, _time / _playToStartDuration));
            float value = Mathf.Lerp(_playToStartFrom, _playToStartTo, f);
            _timeOfDay.Time = (int) value;
            if (f >= 1)
            {
                // Assigned directly, without the setter, so that Play sees Pause rather than Stop
                // and resumes normal playback from the start time with _time reset.
                _state = UnityVideoPlayerControl.VideoPlayerState.Pause;
                Play();
            }
        }
        else if (_time > _secondsPerMinute)
        {
            // Advances in whole minutes and keeps the remainder: at 1 second per minute, _time 2.3
            // gives 2 minutes and leaves 0.3.
            int minutes = Mathf.Max(1, (int) (_time / _secondsPerMinute));
            _time -= minutes * _secondsPerMinute;
            int time = _timeOfDay.Time + minutes;
            // Crossing from below ends the run: with start 600 and time 599, adding 2 gives 601,
            // so the time is set to 600 and playback stops.
            if (_timeOfDay.Time < _startTime && time >= _startTime)
            {
                _timeOfDay.Time = _startTime;
                Stop();
            }
            else
            {
                _timeOfDay.Time = time;
            }
        }
    }

    public void Play()
    {
        // Enabling the component lets Update run again after Pause disabled it.
        State = UnityVideoPlayerControl.VideoPlayerState.Play;
        _time = 0f;
        enabled = true;
    }

    public void Pause()
    {
        State = UnityVideoPlayerControl.VideoPlayerState.Pause;
        enabled = false;
    }

    public void Stop()
    {
        // Coming from Play, this fires Pause and then Stop through the state event.
        Pause();
        State = UnityVideoPlayerControl.VideoPlayerState.Stop;
    }

    public void TogglePlayPause()
    {
        if (State == UnityVideoPlayerControl.VideoPlayerState.Play)
            Pause();
        else
            Play();
    }

    public void DebugSetOffset(int value)
    {
        _timeOfDay.Time += value;
    }
}
