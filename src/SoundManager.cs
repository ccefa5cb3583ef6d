/*
 * Keeps named AudioSource templates and plays sounds by cloning them, either as 2D interface
 * sounds or as 3D sounds placed in the world. Awake fills the name lookups from the inspector
 * lists l_sounds3D and l_sounds2D and finds the mixer snapshots. Every Play call turns an enum
 * value into its name with ToString, so enum names must equal the template GameObject names or
 * nothing plays. Clones are destroyed after their clip length unless the caller asks otherwise. 3D
 * clones that are not kept by the caller are tracked in sources3D, so Stop3D and the play-once
 * check can find them. All playback is skipped while User.IsSoundEnabled is false.
 */
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    static public SoundManager Instance = null;

    /// <summary>
    /// Member names are lookup keys into sounds2D, and PlayRandom2D relies on variants having
    /// consecutive values.
    /// </summary>
    public enum eSoundClip2D
    {
        GUI_Button_01,
        GUI_Button_Buy_01,
        GUI_Buy_Parts_Fx_01,
        GUI_Hud_Ingame_Message_01,
        GUI_Hud_Mission_Complete_01,
        GUI_Hud_Score_01,
        GUI_PopUp_Base_01,
        GUI_PopUp_Hit_01,
        GUI_PopUp_Reward_Item_01,
        GUI_PopUp_Riff_Level_Up_01,
        GUI_PopUp_Riff_Unlock_01,
        GUI_PopUp_Star_01,
        GUI_StartPanel_Slide_01,
        GUI_PopUp_Riff_New_Car_01,
        GUI_PopUp_Progress_01,
        GUI_Timer_Start_01,
        GUI_Part_Select_01,
        GUI_MapBadge_Special_01,
        GUI_PopUp_Small_Base_01,
        GUI_PopUp_Reward_Item_02,
        GUI_Empty_Bullet_Shells_01,
        GUI_GunShot_01,
        GUI_GameMode_Unlock_01,
        GUI_TimerTicket_Use_01,
        GUI_Cash_Add_01,
        GUI_Element_01,
        GUI_Element_02,
        GUI_ScoreCalc_01,
        fx_Turret_Rifle_Reload,
        GUI_Button_Close_01,
        GUI_Button_Forge_01,
        GUI_Forge_01,
        GUI_Mystery_Box_Open_01,
        GUI_Results_Crate_01,
        GUI_Reward_Item_01,
        GUI_MapBadge_Complete_01,
        GUI_MapBadge_Unlock_01,

    }

    public enum eSoundClip3D
    {
        fx_Game_Explosion_Car_01,
        fx_Game_Explosion_Car_02,
        fx_Game_Explosion_Car_03,
        fx_Game_Explosion_Car_04,
        fx_Game_Explosion_Barrel_01,
        fx_Game_Explosion_Barrel_02,
        fx_Game_Hit_Barrier_01,
        fx_Game_Hit_Barrier_02,
        fx_Game_Hit_Barrier_03,
        fx_Game_Hit_Zombie_01,
        fx_Game_Hit_Zombie_02,
        fx_Game_Hit_Zombie_03,
        fx_Game_Hit_Zombie_04,
        fx_Game_Hit_Zombie_05,
        fx_Game_Hit_Zombie_06,
        fx_Game_Hit_Zombie_07,
        fx_Game_Hit_Zombie_08,
        fx_Game_Hit_Car_01,
        fx_Game_Hit_Car_02,
        fx_Game_Hit_Car_03,
        fx_Game_Hit_Car_04,
        fx_Game_Hit_Car_05,
        fx_Game_Hit_Car_06,
        fx_Game_Explosion_Striker_01,
        fx_Game_Explosion_Striker_02,
        fx_Game_Explosion_Striker_03,
        fx_Game_Explosion_Striker_04,
        fx_Game_Fire_Big_01,
        fx_Game_Weapon_MachineGun_Loop,
        fx_Game_Weapon_MachineGun_End,
        fx_Game_Weapon_RocketLauncher,
        fx_Game_Weapon_Shotgun_01,
        fx_Game_Weapon_Shotgun_02,
        fx_Game_Weapon_Shotgun_03,
        fx_Game_Slice_Zombie_01,
        fx_Game_Slice_Zombie_02,
        fx_Game_Slice_Zombie_03,
        fx_Game_Slice_Zombie_04,
        fx_zombievoices_02,
        fx_zombievoices_03,
        fx_zombievoices_05,
        fx_zombievoices_07,
        fx_zombievoices_08,
        fx_zombievoices_09,
        fx_zombievoices_10,
        fx_zombievoices_19,
        fx_zombievoices_21,
        fx_zombievoices_23,
        fx_zombievoices_24,
        fx_Car_TireSkid_loop,
        fx_Car_Ramp_Up_01,
        fx_Car_Ramp_Down_01,
        fx_zombieshouts_01,
        fx_zombieshouts_02,
        fx_zombieshouts_03,
        fx_zombieshouts_04,
        fx_zombieshouts_05,
        fx_zombieshouts_06,
        fx_zombieshouts_07,
        fx_zombieshouts_08,
        fx_zombieshouts_09,
        fx_zombieshouts_10,
        fx_zombiestrikershouts_01,
        fx_zombiestrikershouts_02,
        fx_zombiestrikershouts_03,
        fx_zombiestrikershouts_04,

        /// <summary>
        /// Values jump to 104 here. The members above run from 0 to 65, so 66 to 103 have no name.
        /// A random offset that crosses this gap casts to a bare number whose name matches no
        /// template, and nothing plays.
        /// </summary>
        fx_Game_Weapon_Rifle = 104,
        fx_PowerUp = 105,
        fx_Coin = 106,
        fx_Game_Hit_Splash_Zombie_01 = 107,
        fx_Game_Hit_Splash_Zombie_02 = 108,
        fx_Game_Hit_Splash_Zombie_03 = 109,
        fx_Game_Hit_Splash_Zombie_04 = 110,
        fx_Game_Hit_Splash_Zombie_05 = 111,
        fx_Game_Beast_Start = 112,
        fx_Game_Beast_Loop = 113,
        fx_Game_Beast_Heartbeat_01 = 114,
        fx_Game_Crash_Car_01 = 115,
        fx_Game_Crash_Car_02 = 116,
        fx_Game_Crash_Car_03 = 117,
        fx_Game_Crash_Car_04 = 118,
        fx_Game_Jumper_Attack_01 = 119,
        fx_Game_Jumper_Attack_02 = 120,
        fx_Game_Jumper_Attack_03 = 121,
        fx_Game_Jumper_Attack_04 = 122,
        fx_Game_Jumper_Voice_Hit_01 = 123,
        fx_Game_Jumper_Voice_Hit_02 = 124,
        fx_Game_Jumper_Voice_Hit_03 = 125,
        fx_Game_Jumper_Voice_Crazy_01 = 126,
        fx_Game_Jumper_Voice_Crazy_02 = 127,
        fx_Game_Jumper_Voice_Crazy_03 = 128,
        fx_Game_Jumper_Voice_Crazy_04 = 129,
        fx_Game_Crusher_Voice_Scream_01 = 130,
        fx_Game_Crusher_Voice_Scream_02 = 131,
        fx_Game_Crusher_Voice_Scream_03 = 132,
        fx_Game_Crusher_Voice_Scream_04 = 133,
        fx_vehicle_idle_4_turret = 134,
        fx_Game_Weapon_TurretShot_01 = 135,
        fx_Game_Weapon_TurretShot_02 = 136,
        fx_Game_Weapon_TurretShot_03 = 137,
        fx_Game_Weapon_TurretShot_04 = 138,
        fx_Game_Revive = 139,
        fx_Game_ZombieSawing = 140,
        fx_Game_HeadShot_01 = 141,
        fx_Game_HeadShot_02 = 142,
        fx_Game_HeadShot_03 = 143,
        fx_Game_ZombieSawing_2 = 144,
        fx_Game_Crate_Pickup = 145,
    }

    public AudioMixer mixer;
    /// <summary>
    /// These snapshots are looked up by name from mixer in Awake rather than assigned in the
    /// inspector.
    /// </summary>
    [System.NonSerialized]
    public AudioMixerSnapshot audioSnapshot_base;
    [System.NonSerialized]
    public AudioMixerSnapshot audioSnapshot_beast;
    [System.NonSerialized]
    public AudioMixerSnapshot audioSnapshot_popup;


    /// <summary>
    /// Keyed by the template's GameObject name; only the first template with a given name is kept.
    /// </summary>
    Dictionary<string, AudioSource> sounds3D = new Dictionary<string, AudioSource>();
    public List<AudioSource> l_sounds3D = new List<AudioSource>();
    /// <summary>
    /// Live 3D clones that were not created with dontDestroy. Destroyed clones compare equal to
    /// null and are pruned before use.
    /// </summary>
    private List<AudioSource> sources3D = new List<AudioSource>();
    Dictionary<string, AudioSource> sounds2D = new Dictionary<string, AudioSource>();
    public List<AudioSource> l_sounds2D = new List<AudioSource>();
    private List<AudioSource> sources2D = new List<AudioSource>();
    public List<AudioSource> InGameMusics = new List<AudioSource>();

    /// <summary>
    /// Returns null for an unknown name instead of throwing.
    /// </summary>
    public AudioSource GetSound3D(string name)
    {
        AudioSource s = null;
        sounds3D.TryGetValue(name, out s);
        return s;
    }
    public AudioSource GetSound2D(string name)
    {
        AudioSource s = null;
        sounds2D.TryGetValue(name, out s);
        return s;
    }
    /// <summary>
    /// LoadSounds runs before the snapshot lookups, and both need the inspector fields to be
    /// assigned first.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        LoadSounds();

        audioSnapshot_base = mixer.FindSnapshot("Snapshot_Base");
        audioSnapshot_beast = mixer.FindSnapshot("Snapshot_Beast");
        audioSnapshot_popup = mixer.FindSnapshot("Snapshot_PopUp");
    }
    /// <summary>
    /// Null list entries are skipped. For a duplicate name the later entry is logged and ignored,
    /// so its clip can never be played by name.
    /// </summary>
    public void LoadSounds()
    {

        foreach (AudioSource src in l_sounds3D)
        {
            if (src != null)
                if (!sounds3D.ContainsKey(src.name))
                {
                    sounds3D.Add(src.name, src);
                }
                else
                {
                    Logger.Log("Dictionary - sound already contains : " + src.name + " key!");
                }
        }
        foreach (AudioSource src in l_sounds2D)
        {
            if (src != null)
                if (!sounds2D.ContainsKey(src.name))
                {
                    sounds2D.Add(src.name, src);
                }
                else
                {
                    Logger.Log("Dictionary - sound already contains : " + src.name + " key!");
                }
        }

    }

    /// <summary>
    /// Random.Range with int bounds excludes max, so the offset runs from 0 to max-1. Example:
    /// GUI_Element_01 with max 2 plays GUI_Element_01 or GUI_Element_02.
    /// </summary>
    public void PlayRandom2D(eSoundClip2D clip, int max = 1, int loop = 1)
    {
        Play2D((eSoundClip2D)((int)clip + Random.Range(0, max)));
    }

    /// <summary>
    /// Example: fx_Game_Hit_Zombie_01 with max 8 picks one of the eight consecutive Hit_Zombie
    /// members, 01 to 08.
    /// </summary>
    public AudioSource PlayRandom3D(eSoundClip3D clip, Vector3 pos, int max = 1, int loop = 1)
    {
        return Play3D((eSoundClip3D)((int)clip + Random.Range(0, max)), pos, loop);
    }

    /// <summary>
    /// With one set, nothing new plays while a tracked clone of the same clip is still playing, and
    /// null is returned. Clones made with dontDestroy are not tracked, so they never block a new
    /// one.
    /// </summary>
    public AudioSource Play3D(eSoundClip3D clip, Vector3 pos, int loop, bool one)
    {
        if (one)
        {
            List<AudioSource> tmp = new List<AudioSource>();
            foreach (AudioSource src in sources3D)
            { 
                if (src != null)
		            tmp.Add(src);
            }

            // Destroyed clones are dropped first so the loop below can read src.clip.
            sources3D = tmp;
            AudioSource s = GetSound3D(clip.ToString());
            foreach (AudioSource src in sources3D)
            {
                if (s != null && src.clip == s.clip && src.isPlaying)
                {
                    return null;
                }
            }
        }

        return Play3D(clip, pos, loop);
    }

    public AudioSource Play3D(eSoundClip3D clip, Vector3 pos, int loop = 1)
    {
        AudioSource s = null;
        s = GetSound3D(clip.ToString());
        if (s != null)
            return Play3D(s, pos, loop);
        return null;
    }

    /// <summary>
    /// Plays exactly once. With dontDestroy true the clone is neither tracked nor timed for
    /// destruction, so the caller owns it.
    /// </summary>
    public AudioSource Play3D(eSoundClip3D clip, Vector3 pos, bool dontDestroy)
    {
        AudioSource s = null;
        s = GetSound3D(clip.ToString());
        if (s != null)
            return Play3D(s, pos, 1, dontDestroy);

        return null;
    }

    /// <summary>
    /// Stops every tracked clone whose clip name matches the template's. The clip must have a
    /// registered template, because the lookup result is dereferenced directly.
    /// </summary>
    public void Stop3D(eSoundClip3D clip)
    {
        List<AudioSource> tmp = new List<AudioSource>();
        foreach (AudioSource src in sources3D)
        {
            if (src != null)
                tmp.Add(src);
        }

        sources3D = tmp;
        foreach (AudioSource src in sources3D)
        {
            if ((src.clip.name == GetSound3D(clip.ToString()).clip.name))
                src.Stop();
        }
    }
    
    public void Play2D(eSoundClip2D clip)
    {
        AudioSource s = GetSound2D(clip.ToString());
        if (s != null)
            Play2D(s);
        else
            return;
    }

    public AudioSource Play2DLoop(eSoundClip2D clip)
    {
        AudioSource s = GetSound2D(clip.ToString());
        if (s != null)
            return Play2DLoop(s);
        else
            return null;
    }

    void Play2D(AudioSource audioSource)
    {
        if (!User.IsSoundEnabled)
            return;
        AudioSource aus = (AudioSource)Instantiate(audioSource);
        aus.Play();
        Destroy(aus.gameObject, aus.clip.length);
    }

    /// <summary>
    /// The clone keeps the template's own loop setting and is never destroyed here, so the caller
    /// must stop and destroy it.
    /// </summary>
    AudioSource Play2DLoop(AudioSource audioSource)
    {
        if (!User.IsSoundEnabled)
            return null;
        AudioSource aus = (AudioSource)Instantiate(audioSource);
        aus.Play();
        return aus;
    }

    public AudioSource Play3D(AudioSource clip, Vector3 pos, int loop, bool dontDestroy = false)
    {
        if (!User.IsSoundEnabled)
            return null;
        if (clip == null)
            return null;
        AudioSource audio3D = (AudioSource)Instantiate(clip);
        audio3D.transform.parent = this.transform;
        audio3D.transform.position = pos;
        audio3D.Play();
        // loop counts plays: 1 plays once, a value above 1 loops for that many clip lengths, and 0
        // loops with no end. Example: loop 3 on a 2-second clip loops and is destroyed after 6
        // seconds.
        if (loop > 1 || loop == 0)
            audio3D.loop = true;
        if (!dontDestroy)
        {
            // A clone with loop 0 gets no timed destroy but is still tracked, so Stop3D is what
            // ends it.
            if (loop > 0)
                Destroy(audio3D.gameObject, clip.clip.length * loop);

            sources3D.Add(audio3D);
        }

        return audio3D;
    }

    public void TransitionSnapShot(AudioMixerSnapshot snapshot, float time)
    {
        // Blends to this single snapshot at full weight over time seconds.
        mixer.TransitionToSnapshots(new AudioMixerSnapshot[] { snapshot }, new float[] { 1f }, time);
    }

}
