/*
 * Plays the game's sound effects and starts the menu music from a single scene object reached
 * through a static accessor. Callers pass an AUDIO_ID to PlaySound, whose switch picks the
 * matching inspector-assigned AudioSource and plays it. Most effects first get a random pitch just
 * under normal so repeats sound less uniform, while a few, such as DEATH, GOGOGO and MEDIC, keep
 * whatever pitch their source already has. PlaySoundWithPitch lets a caller set the score tick
 * pitch directly. Pitch is written onto the shared AudioSource, so it persists until the next call
 * changes it.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Each value needs a case in PlaySound; a value without one reaches the default branch and
    /// plays nothing.
    /// </summary>
    public enum AUDIO_ID
    {
        HIT,
        DEATH,
        ROCKET_LAUNCHER_IMPACT,
        MACHINEGUN_IMPACT,
        ENEMY_BITE,
        MENU_SCREEN_CHANGED,
        MENU_SCREEN_CHANGED_FINISHED,
        SHOW_TOOLTIP,
        HIDE_TOOLTIP,
        GOGOGO,
        REPORTING_IN,
        HEART_BEAT,
        DOOM_DEAD,
        FIREBREATH,
        CREDITS_GAINED,
        SCORE_TICK,
        SECTOR_CLEAR,
        MEDIC,
        PISTOL_IMPACT,
        SHOTGUN_IMPACT,
        MINIGUN_IMPACT,
        RAILGUN_IMPACT,
        DOOMGUN_IMPACT,
        PERK_ALERT,
        LEVEL_UP
        


    }
    /// <summary>
    /// Finds the scene's AudioManager on first use and caches it. While none exists the getter
    /// returns null and searches again on every access, and Unity's overloaded null check also
    /// triggers a fresh search once the cached object is destroyed.
    /// </summary>
    public static AudioManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<AudioManager>();
            }
            return _instance;
        }

    }
    private static AudioManager _instance;

    /// <summary>
    /// Each source below is dereferenced without a null check, so one left unassigned throws when
    /// its ID is played.
    /// </summary>
    public AudioSource Hit_Sound;
    public AudioSource Death_Sound;
    public AudioSource RocketLauncherImpact_Sound;
    public AudioSource MachinegunImpact_Sound;
    public AudioSource EnemyBite_Sound;
    public AudioSource MenuScreenChanged_Sound;
    public AudioSource MenuScreenChangedFinished_Sound;
    public AudioSource ShowTooltip;
    public AudioSource HideTooltip;
    public AudioSource Gogogo;
    public AudioSource ReportingIn;
    public AudioSource HeartBeat;
    public AudioSource DoomDead;
    public AudioSource FireBreath;
    public AudioSource CreditsGained;
    public AudioSource ScoreTick;
    public AudioSource SectorClear;
    public AudioSource Medic;
    public AudioSource PistolImpact_Sound;
    public AudioSource ShotgunImpact_Sound;
    public AudioSource RailgunImpact_Sound;
    public AudioSource MinigunImpact_Sound;
    public AudioSource DoomgunImpact_Sound;
    public AudioSource PerkAlert_Sound;
    public AudioSource LevelUp_Sound;

    public AudioSource Menu_Music;
    public AudioMixer Mixer;

    void Start () {

        // Starts the menu music once, when the component first runs.
        Menu_Music.Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    /// <summary>
    /// Plays the chosen source from the start; calling Play on a source that is already sounding
    /// restarts it rather than layering a second copy.
    /// </summary>
    public void PlaySound(AUDIO_ID soundID)
    {
        switch(soundID)
        {
            case AUDIO_ID.HIT:
                // The float overload of Random.Range can return either end, so pitch lands between
                // 0.9 and 1.0; for example, 0.95 plays the clip five percent lower and slightly
                // slower.
                Hit_Sound.pitch = Random.Range(0.9f, 1f);
                Hit_Sound.Play();
                break;

            case AUDIO_ID.DEATH:
                // Plays at the source's current pitch, since this case never sets it.
                Death_Sound.Play();
                break;

            case AUDIO_ID.ROCKET_LAUNCHER_IMPACT:
                RocketLauncherImpact_Sound.pitch = Random.Range(0.9f, 1f);
                RocketLauncherImpact_Sound.Play();
                break;
            case AUDIO_ID.MACHINEGUN_IMPACT:
                MachinegunImpact_Sound.pitch = Random.Range(0.9f, 1f);
                MachinegunImpact_Sound.Play();
                break;
                case AUDIO_ID.PISTOL_IMPACT:
                PistolImpact_Sound.pitch = Random.Range(0.9f, 1f);
                PistolImpact_Sound.Play();
                break;
            case AUDIO_ID.ENEMY_BITE:
                EnemyBite_Sound.pitch = Random.Range(0.9f, 1f);
                EnemyBite_Sound.Play();
                break;
            case AUDIO_ID.MENU_SCREEN_CHANGED:
                MenuScreenChanged_Sound.pitch = Random.Range(0.9f, 1f);
                MenuScreenChanged_Sound.Play();
                break;
            case AUDIO_ID.MENU_SCREEN_CHANGED_FINISHED:
                MenuScreenChangedFinished_Sound.pitch = Random.Range(0.9f, 1f);
                MenuScreenChangedFinished_Sound.Play();
                break;
            case AUDIO_ID.SHOW_TOOLTIP:
                ShowTooltip.pitch = Random.Range(0.9f, 1f);
                ShowTooltip.Play();
                break;
            case AUDIO_ID.HIDE_TOOLTIP:
                HideTooltip.pitch = Random.Range(0.9f, 1f);
                HideTooltip.Play();
                break;
            case AUDIO_ID.FIREBREATH:
                FireBreath.pitch = Random.Range(0.9f, 1f);
                FireBreath.Play();
                break;
            case AUDIO_ID.CREDITS_GAINED:
                CreditsGained.pitch = Random.Range(0.9f, 1f);
                CreditsGained.Play();
                break;
            case AUDIO_ID.SCORE_TICK:
                ScoreTick.pitch = Random.Range(0.9f, 1f);
                ScoreTick.Play();
                break;
            // This case and the others down to MEDIC leave pitch untouched, so they keep the value
            // set in the inspector.
            case AUDIO_ID.GOGOGO:
                Gogogo.Play();
                break;
            case AUDIO_ID.SECTOR_CLEAR:
                SectorClear.Play();
                break;
            case AUDIO_ID.REPORTING_IN:
                ReportingIn.Play();
                break;
            case AUDIO_ID.HEART_BEAT:
                HeartBeat.Play();
                break;
            case AUDIO_ID.DOOM_DEAD:
                Debug.Log("Hraju dead");
                DoomDead.Play();
                break;
            case AUDIO_ID.MEDIC:
                Medic.Play();
                break;
            case AUDIO_ID.MINIGUN_IMPACT:
                MinigunImpact_Sound.pitch = Random.Range(0.9f, 1f);
                MinigunImpact_Sound.Play();
                break;
            case AUDIO_ID.SHOTGUN_IMPACT:
                ShotgunImpact_Sound.pitch = Random.Range(0.9f, 1f);
                ShotgunImpact_Sound.Play();
                break;
            case AUDIO_ID.RAILGUN_IMPACT:
                RailgunImpact_Sound.pitch = Random.Range(0.9f, 1f);
                RailgunImpact_Sound.Play();
                break;
            case AUDIO_ID.DOOMGUN_IMPACT:
                DoomgunImpact_Sound.pitch = Random.Range(0.9f, 1f);
                DoomgunImpact_Sound.Play();
                break;
            case AUDIO_ID.PERK_ALERT:
                PerkAlert_Sound.pitch = Random.Range(0.9f, 1f);
                PerkAlert_Sound.Play();
                break;
            case AUDIO_ID.LEVEL_UP:
                LevelUp_Sound.pitch = Random.Range(0.9f, 1f);
                LevelUp_Sound.Play();
                break;

            // Unrecognised IDs are ignored without any warning.
            default:
                break;
        }
    }

    /// <summary>
    /// Only SCORE_TICK is handled; any other ID does nothing. A later PlaySound(SCORE_TICK)
    /// overwrites this pitch with a random one.
    /// </summary>
    public void PlaySoundWithPitch(AUDIO_ID soundID, float pitch)
    {
        switch (soundID)
        {
            case AUDIO_ID.SCORE_TICK:
                // Adds a fixed 0.25, so an input of 1 gives 1.25 and an input of 0 still plays, at
                // 0.25.
                ScoreTick.pitch = pitch + 0.25f;
                ScoreTick.Play();
                break;

        }
    }
}
