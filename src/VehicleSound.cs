/*
 * Plays engine, skid and music audio for a vehicle, deriving the gear from the playback position
 * in one full-throttle engine clip. Init creates the sources. In turret mode these are an idle
 * sound and music track 2 or 3. Otherwise they are music track 0 or 1, clones of the engine full,
 * stop and max-loop templates parented to the vehicle, and a skid loop. StartEngine plays the full
 * clip and schedules the max loop for the moment it ends. Update shifts up when the clip passes
 * the next GearTime mark, CarHit rewinds the clip to an earlier mark and drops a gear, and GetRPM
 * and GetTorque read the position within the current gear. Init must run first, since the other
 * methods use the created sources directly, and the static managers list lets PauseAll reach every
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VehicleSound : MonoBehaviour
{
    /// <summary>
    /// Clip times in seconds where each gear begins. The code reads them as ascending, with index 0
    /// as the first gear.
    /// </summary>
    public float[] GearTime;
    /// <summary>
    /// The capitalized fields are templates; Init clones each into its lowercase counterpart, and
    /// the clone is what actually plays.
    /// </summary>
    public AudioSource Engine_Full;
    private AudioSource engine_Full;
    public AudioSource Engine_Max_Loop;
    private AudioSource engine_Max_Loop;
    public AudioSource Engine_Stop;
    private AudioSource engine_Stop;
    private AudioSource generalEngine;
    private float finalTorque;
    /// <summary>
    /// Clip position saved by Pause; 0 means nothing is saved.
    /// </summary>
    private float full_time;
    private int currentGear;
    private bool engineStarted;
    /// <summary>
    /// Every live instance, added in Awake and removed in OnDestroy.
    /// </summary>
    private static List<VehicleSound> managers = new List<VehicleSound>();
    private AudioSource music;
    /// <summary>
    /// oSoundVolume and sSoundVolume are the start and end volumes of the MVolumeDown fade.
    /// </summary>
    private float oSoundVolume = 1f;
    private bool pauseSound;
    private float sSoundVolume = 0.5f;
    private AudioSource skidding;
    /// <summary>
    /// While this is true, engine start and stop, pause, hits and gear changes do nothing.
    /// StartEngine still plays music.
    /// </summary>
    public bool mute = true;
    private Vehicle vehicle;
    public float Volume = 3.5f;

    private void Awake()
    {
        managers.Add(this);
    }

    /// <summary>
    /// Ignored in turret mode and for a fallback of 0.1 or less. If the full clip is not playing
    /// (the max loop is running), the loop is stopped and the full clip restarts just before its
    /// end. Either way the clip is rewound to the last mark strictly below its time, and the loop
    /// is rescheduled for when the clip ends. Example: with GearTime {0,2,4,6} and a clip length of
    /// 8, time 7.99 rewinds to 6, and time 4.0 rewinds to 2.
    /// </summary>
    public void CarHit(float speedFallBackInPercent)
    {
        if (((GameLogic.Instance != null) && (GameLogic.Instance.gameMode != null)) && GameLogic.Instance.gameMode.IsTurretMode)
        {
            return;
        }
        if (!this.mute && this.engineStarted && (speedFallBackInPercent > 0.1f))
        {
            if (!this.engine_Full.isPlaying)
            {
                this.engine_Max_Loop.Stop();
                if (User.IsSoundEnabled)
                {
                    this.engine_Full.Play();
                    this.engine_Full.time = this.engine_Full.clip.length - 0.01f;
                }
                for (int i = this.GearTime.Length - 1; i >= 0; i--)
                {
                    if (this.GearTime[i] < this.engine_Full.time)
                    {
                        this.engine_Full.time = this.GearTime[i];
                        break;
                    }
                }
                if (User.IsSoundEnabled)
                {
                    // Scheduling at dspTime plus the remaining clip seconds makes the loop start
                    // as the full clip finishes.
                    this.engine_Max_Loop.PlayScheduled(AudioSettings.dspTime + (this.engine_Full.clip.length - this.engine_Full.time));
                }
            }
            else
            {
                for (int j = this.GearTime.Length - 1; j >= 0; j--)
                {
                    if (this.GearTime[j] < this.engine_Full.time)
                    {
                        this.engine_Full.time = this.GearTime[j];
                        break;
                    }
                }
                this.engine_Max_Loop.SetScheduledStartTime(AudioSettings.dspTime + (this.engine_Full.clip.length - this.engine_Full.time));
                if (this.engine_Full.time <= 0f)
                {
                    this.engine_Full.time = 0.01f;
                }
            }
            // The gear drops by exactly one, floored at 0, however far the clip was rewound.
            this.currentGear--;
            if (this.currentGear < 0)
            {
                this.currentGear = 0;
            }
            if (GameLogic.Instance.vehicle.OnShifting != null)
            {
                GameLogic.Instance.vehicle.OnShifting(-1);
            }
        }
    }

    /// <summary>
    /// Runs 11 steps, with t going 0, 0.1 … 1, and waits 0.15 s through Util.WaitForRealSeconds
    /// after each step. Example: from 1 to 0.5, step 5 sets 0.75.
    /// </summary>
    public System.Collections.IEnumerator MVolumeDown()
    {
        int step = 0;
        while (step <= 10)
        {
            this.music.volume = Mathf.Lerp(this.oSoundVolume, this.sSoundVolume, step / 10f);
            yield return base.StartCoroutine(Util.WaitForRealSeconds(0.15f));
            step++;
        }
    }

    /// <summary>
    /// Null entries are skipped.
    /// </summary>
    public static void PauseAll(bool pause)
    {
        foreach (VehicleSound sound in managers)
        {
            if (sound != null)
            {
                sound.Pause(pause);
            }
        }
    }

    /// <summary>
    /// Acts only when unmuted, unpaused, started and with sound enabled, and never in turret mode
    /// or in the last gear. It shifts up at most one gear per frame. Example: with GearTime
    /// {0,2,4}, gear 0 and clip time 2.1, it moves to gear 1 and calls OnShifting(1).
    /// </summary>
    private void Update()
    {
        if ((!this.mute && !this.pauseSound) && (this.engineStarted && User.IsSoundEnabled))
        {
            if (this.GearTime.Length > (this.currentGear + 1))
            {
                if (((GameLogic.Instance != null) && (GameLogic.Instance.gameMode != null)) && GameLogic.Instance.gameMode.IsTurretMode)
                {
                    return;
                }
                if (this.GearTime[this.currentGear + 1] < this.engine_Full.time)
                {
                    if (GameLogic.Instance.vehicle.OnShifting != null)
                    {
                        GameLogic.Instance.vehicle.OnShifting(1);
                    }
                    this.currentGear++;
                }
            }
        }
    }

    /// <summary>
    /// Each source is created only when missing, so repeated calls reuse the existing ones.
    /// Random.Range with int bounds excludes the upper bound, so (2,4) picks 2 or 3. The idle and
    /// skid sources are stopped straight away until StartEngine or Skidding plays them.
    /// </summary>
    public void Init()
    {
        if (((GameLogic.Instance != null) && (GameLogic.Instance.gameMode != null)) && GameLogic.Instance.gameMode.IsTurretMode)
        {
            if (this.generalEngine == null)
            {
                this.generalEngine = SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_vehicle_idle_4_turret, base.transform.position, 99999);
                if (this.generalEngine != null)
                {
                    this.generalEngine.transform.parent = base.transform;
                    this.generalEngine.transform.localPosition = Vector3.zero;
                    this.generalEngine.Stop();
                }
            }
            if (this.music == null)
            {
                // Music is not parented to the vehicle, which is why OnDestroy destroys it
                // explicitly.
                this.music = Object.Instantiate<AudioSource>(SoundManager.Instance.InGameMusics[Random.Range(2, 4)]);
                this.music.Stop();
            }
        }
        else
        {
            if (this.music == null)
            {
                this.music = Object.Instantiate<AudioSource>(SoundManager.Instance.InGameMusics[Random.Range(0, 2)]);
                this.music.Stop();
            }
            if (this.engine_Full == null)
            {
                this.engine_Full = Object.Instantiate<AudioSource>(this.Engine_Full);
                this.engine_Full.transform.position = base.transform.position;
                this.engine_Full.transform.parent = base.transform;
            }
            if (this.engine_Stop == null)
            {
                this.engine_Stop = Object.Instantiate<AudioSource>(this.Engine_Stop);
                this.engine_Stop.transform.position = base.transform.position;
                this.engine_Stop.transform.parent = base.transform;
            }
            if (this.engine_Max_Loop == null)
            {
                this.engine_Max_Loop = Object.Instantiate<AudioSource>(this.Engine_Max_Loop);
                this.engine_Max_Loop.transform.position = base.transform.position;
                this.engine_Max_Loop.transform.parent = base.transform;
            }
            if (this.skidding == null)
            {
                this.skidding = SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Car_TireSkid_loop, base.transform.position, true);
                if (this.skidding != null)
                {
                    this.skidding.transform.parent = base.transform;
                    this.skidding.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 while neither the full clip nor the stop clip plays, for example on the max loop.
    /// Otherwise it returns the clamped fraction through the current gear, using the clip length as
    /// the end of the last gear. Example: with GearTime {0,2,4}, a clip of 6, gear 2 and time 5,
    /// the result is (5-4)/(6-4) = 0.5.
    /// </summary>
    public float GetRPM()
    {
        if (!this.engine_Full.isPlaying && !this.engine_Stop.isPlaying)
        {
            return 1f;
        }
        if (this.currentGear < 0)
        {
            this.currentGear = 0;
        }
        float length = (this.GearTime.Length <= (this.currentGear + 1)) ? this.engine_Full.clip.length : this.GearTime[this.currentGear + 1];
        return Mathf.Clamp01((this.engine_Full.time - this.GearTime[this.currentGear]) / (length - this.GearTime[this.currentGear]));
    }

    /// <summary>
    /// The target is the same fraction as GetRPM but not capped at 1, floored at 0, and 1 when the
    /// clip is not playing. finalTorque moves toward the target by a fraction of deltaTime·2.3 per
    /// call, so the value is smoothed across frames.
    /// </summary>
    public float GetTorque()
    {
        float targetTorque = 0f;
        if ((this.engine_Full != null) && this.engine_Full.isPlaying)
        {
            float timeInGear = this.engine_Full.time - this.GearTime[this.currentGear];
            float gearLength = ((this.currentGear + 1) < this.GearTime.Length) ? (this.GearTime[this.currentGear + 1] - this.GearTime[this.currentGear]) : (this.engine_Full.clip.length - this.GearTime[this.currentGear]);
            targetTorque = timeInGear / gearLength;
        }
        else
        {
            targetTorque = 1f;
        }
        targetTorque = Mathf.Max(targetTorque, 0f);
        this.finalTorque = Mathf.Lerp(this.finalTorque, targetTorque, Time.deltaTime * 2.3f);
        return this.finalTorque;
    }

    /// <summary>
    /// Fades the music to half its current volume.
    /// </summary>
    public void MuteMusic()
    {
        this.oSoundVolume = this.music.volume;
        this.sSoundVolume = this.music.volume * 0.5f;
        base.StartCoroutine(this.MVolumeDown());
    }

    /// <summary>
    /// Fades the music to silence from its current volume.
    /// </summary>
    public void MuteMusicFull()
    {
        this.oSoundVolume = this.music.volume;
        this.sSoundVolume = 0f;
        base.StartCoroutine(this.MVolumeDown());
    }

    private void OnDestroy()
    {
        managers.Remove(this);
        if (this.music != null)
        {
            Object.Destroy(this.music.gameObject);
        }
    }

    /// <summary>
    /// A paused clip saves its position and stops the loop, so resuming replays from there and
    /// reschedules the loop. A full_time of 0 means nothing was saved, so the loop is played
    /// instead while the engine runs.
    /// </summary>
    public void Pause(bool pause)
    {
        if (!this.mute)
        {
            this.pauseSound = pause;
            // In turret mode with an idle source, pausing only stops or restarts that idle sound.
            if ((((GameLogic.Instance != null) && (GameLogic.Instance.gameMode != null)) && GameLogic.Instance.gameMode.IsTurretMode) && (this.generalEngine != null))
            {
                if (this.pauseSound && this.generalEngine.isPlaying)
                {
                    this.generalEngine.Stop();
                }
                else if (!this.pauseSound && !this.generalEngine.isPlaying)
                {
                    this.generalEngine.Play();
                }
            }
            else
            {
                if (this.pauseSound)
                {
                    // With sound disabled, no position is saved, so full_time stays 0.
                    if (User.IsSoundEnabled)
                    {
                        if (this.engine_Full.isPlaying)
                        {
                            this.full_time = this.engine_Full.time;
                            this.engine_Full.Pause();
                            this.engine_Max_Loop.Stop();
                        }
                        else
                        {
                            this.engine_Max_Loop.Pause();
                        }
                    }
                }
                else if (this.full_time != 0f)
                {
                    if (User.IsSoundEnabled)
                    {
                        this.engine_Full.Play();
                    }
                    this.engine_Full.time = this.full_time;
                    this.full_time = 0f;
                    if (User.IsSoundEnabled)
                    {
                        this.engine_Max_Loop.PlayScheduled(AudioSettings.dspTime + (this.engine_Full.clip.length - this.engine_Full.time));
                    }
                }
                else if (User.IsSoundEnabled && this.engineStarted)
                {
                    this.engine_Max_Loop.Play();
                }
                // The skid sound is paused or unpaused regardless of the sound setting.
                if (pause)
                {
                    if (this.skidding != null)
                    {
                        this.skidding.Pause();
                    }
                }
                else if (this.skidding != null)
                {
                    this.skidding.UnPause();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing in turret mode or without a skid source. Play starts only when not already
    /// playing, so calling it every frame does not restart the loop.
    /// </summary>
    public void Skidding(bool play)
    {
        if (((GameLogic.Instance == null) || (GameLogic.Instance.gameMode == null)) || !GameLogic.Instance.gameMode.IsTurretMode)
        {
            if (this.skidding != null)
            {
                if (play)
                {
                    if (!this.skidding.isPlaying)
                    {
                        this.skidding.loop = true;
                        this.skidding.Play();
                    }
                }
                else if (this.skidding.isPlaying)
                {
                    this.skidding.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Music plays whenever it is enabled, even while muted. Engine sounds start only once until
    /// StopEngine.
    /// </summary>
    public void StartEngine()
    {
        if (User.IsMusicEnabled)
        {
            this.music.Play();
        }
        if (!this.mute && !this.engineStarted)
        {
            if (((GameLogic.Instance != null) && (GameLogic.Instance.gameMode != null)) && GameLogic.Instance.gameMode.IsTurretMode)
            {
                if (this.generalEngine != null)
                {
                    this.generalEngine.Play();
                }
                this.engineStarted = true;
            }
            else
            {
                if (User.IsSoundEnabled)
                {
                    this.engine_Full.Play();
                    this.engine_Max_Loop.PlayScheduled(AudioSettings.dspTime + this.engine_Full.clip.length);
                }
                // Set even with sound off, so CarHit still shifts gears.
                this.engineStarted = true;
            }
        }
    }

    /// <summary>
    /// Acts only when unmuted and started. Outside turret mode, it stops both engine clips and
    /// plays the stop clip if sound is enabled. currentGear is not reset.
    /// </summary>
    public void StopEngine()
    {
        if (!this.mute)
        {
            if (this.engineStarted)
            {
                if (((GameLogic.Instance != null) && (GameLogic.Instance.gameMode != null)) && GameLogic.Instance.gameMode.IsTurretMode)
                {
                    if (this.generalEngine != null)
                    {
                        this.generalEngine.Stop();
                    }
                    this.engineStarted = false;
                }
                else
                {
                    this.engine_Full.Stop();
                    this.engine_Max_Loop.Stop();
                    if (User.IsSoundEnabled)
                    {
                        this.engine_Stop.Play();
                    }
                    this.engineStarted = false;
                }
            }
        }
    }

    /// <summary>
    /// Fades from the last fade target to 0, so it assumes the music sits at that level. After
    /// this, oSoundVolume holds that level.
    /// </summary>
    public void StopMusic()
    {
        this.oSoundVolume = this.sSoundVolume;
        this.sSoundVolume = 0f;
        base.StartCoroutine(this.MVolumeDown());
    }

    /// <summary>
    /// Cancels any running fade and restores the volume saved by the last fade call.
    /// </summary>
    public void UnMuteMusic()
    {
        base.StopAllCoroutines();
        this.music.volume = this.oSoundVolume;
    }
}
