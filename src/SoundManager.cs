/*
 * Plays background music and sound effects through the single AudioSource on this object. Both are
 * gated by the PlayerPrefs key "SoundState", where 0, which is also the default when the key is
 * unset, means sound is on. Only the first instance's Start keeps the object across scenes and
 * fetches the AudioSource. Callers then pass integer codes to PlayBGM and PlaySE, and the nested
 * BGM and SE classes give names to some of those codes. currentBGM records the track that is
 * playing, so repeated PlayBGM calls do not restart it. StopBGM and any call made while sound is
 * off reset it to 0.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only in the first instance's Start. Every play and stop method dereferences it, so
    /// call them only on that instance and only after its Start has run.
    /// </summary>
    private AudioSource BGMManager;
    /// <summary>
    /// PlayBGM plays BGM01 for type 1 and BGM02 for every other type.
    /// </summary>
    public AudioClip BGM01;
    public AudioClip BGM02;
    /// <summary>
    /// Each clip is tied to one PlaySE code. SE_GS2_2 is reached only by code 42, so from code 14
    /// onward the codes run one behind the field order; for example, 14 plays SE_GS3_1.
    /// </summary>
    public AudioClip SE01;
    public AudioClip SE02;
    public AudioClip SE03;
    public AudioClip SE04;
    public AudioClip SE05;
    public AudioClip SE_OPENING01;
    public AudioClip SE_OPENING02;
    public AudioClip SE_OPENING03;
    public AudioClip SE_OPENING04;
    public AudioClip SE_OPENING05;
    public AudioClip SE_GS1_1;
    public AudioClip SE_GS1_2;
    public AudioClip SE_GS2_1;
    public AudioClip SE_GS2_2;
    public AudioClip SE_GS3_1;
    public AudioClip SE_GS3_2;
    public AudioClip SE_GS4_1;
    public AudioClip SE_GS4_2;
    public AudioClip SE_GS4_3;
    public AudioClip SE_GS4_4;
    public AudioClip SE_GS5_1;
    public AudioClip SE_GS5_2;
    public AudioClip SE_GS5_3;
    public AudioClip SE_PS1_1;
    public AudioClip SE_PS1_2;
    public AudioClip SE_PS1_3;
    public AudioClip SE_PS2_1;
    public AudioClip SE_PS2_2;
    public AudioClip SE_PS3_1;
    public AudioClip SE_PS3_2;
    public AudioClip SE_PS3_3;
    public AudioClip SE_PS3_4;
    public AudioClip SE_PS4_1;
    public AudioClip SE_PS4_2;
    public AudioClip SE_PS5_1;
    public AudioClip SE_PS5_2;
    public AudioClip SE_PS5_3;
    public AudioClip SE_ENDING01;
    public AudioClip SE_ENDING02;
    public AudioClip SE_ENDING03;
    public AudioClip SE_ENDING04;
    public AudioClip SE_ENDING05;
    /// <summary>
    /// Shared by all instances and never reset, so the setup in Start runs once per process.
    /// </summary>
    public static bool isInit = false;

    /// <summary>PlayBGM types by name.</summary>
    public static class BGM
    {
        /// <summary>
        /// Any value other than 1 would also select BGM02.
        /// </summary>
        public const int STAGE = 2;
    }

    /// <summary>PlaySE types by name, in the numbering of PlaySE.</summary>
    public static class SE
    {
        /// <summary>
        /// Worked mappings: HAKU 13 plays SE_GS2_1, FALL_SOUND 28 plays SE_PS3_1, CATCH 30 plays
        /// SE_PS3_3 and EX_BOMB 42 plays SE_GS2_2.
        /// </summary>
        public const int CLICK = 1;
        public const int START = 2;
        public const int COUNTDOWN = 3;
        public const int HAKU = 13;
        public const int FALL_SOUND = 28;
        public const int PAN_CATCH_VOICE = 29;
        public const int CATCH = 30;
        public const int ERROR = 31;
        public const int EX_BOMB = 42;
    }
    /// <summary>
    /// 0 means no track, 1 means BGM01 and 2 means BGM02. PlayBGM compares against it to avoid
    /// restarting the same track.
    /// </summary>
    private int currentBGM;

    private void Start()
    {
        if (!isInit)
        {
            DontDestroyOnLoad(this);
            this.BGMManager = gameObject.GetComponent<AudioSource>();
            isInit = true;
        }
    }

    public void PlayBGM(int type)
    {
        // The setting is read again on every call, so changing it takes effect at the next PlayBGM
        // or PlaySE call.
        if (PlayerPrefs.GetInt("SoundState", 0) == 0)
        {
            if (type == 1)
            {
                // If BGM01 is already current, nothing restarts. If something else stopped the
                // AudioSource without resetting this field, BGM01 stays silent.
                if (this.currentBGM != 1)
                {
                    if (this.BGMManager.isPlaying)
                    {
                        this.BGMManager.Stop();
                    }
                    this.BGMManager.clip = this.BGM01;
                    this.BGMManager.Play();
                }
                this.currentBGM = 1;
            }
            else
            {
                // This else branch covers every type other than 1, including 0 and negative
                // values.
                if (this.currentBGM != 2)
                {
                    if (this.BGMManager.isPlaying)
                    {
                        this.BGMManager.Stop();
                    }
                    this.BGMManager.clip = this.BGM02;
                    this.BGMManager.Play();
                }
                this.currentBGM = 2;
            }
        }
        else
        {
            Debug.Log("BGM再生なし");
            // While sound is off, any playing audio is stopped and currentBGM is cleared. After
            // sound is turned back on, PlayBGM then starts the track again, even the same one.
            if (this.BGMManager.isPlaying)
            {
                this.BGMManager.Stop();
            }
            this.currentBGM = 0;
        }
    }

    public void PlaySE(int type)
    {
        if (PlayerPrefs.GetInt("SoundState", 0) == 0)
        {
            // Codes outside 1 to 42 match no branch and play nothing, without any error.
            if (type == 1)
            {
                // PlayOneShot layers the clip over the music without replacing AudioSource.clip,
                // so the music keeps playing and currentBGM stays accurate.
                this.BGMManager.PlayOneShot(this.SE01);
            }
            else if (type == 2)
            {
                this.BGMManager.PlayOneShot(this.SE02);
            }
            else if (type == 3)
            {
                this.BGMManager.PlayOneShot(this.SE03);
            }
            else if (type == 4)
            {
                this.BGMManager.PlayOneShot(this.SE04);
            }
            else if (type == 5)
            {
                this.BGMManager.PlayOneShot(this.SE05);
            }
            else if (type == 6)
            {
                this.BGMManager.PlayOneShot(this.SE_OPENING01);
            }
            else if (type == 7)
            {
                this.BGMManager.PlayOneShot(this.SE_OPENING02);
            }
            else if (type == 8)
            {
                this.BGMManager.PlayOneShot(this.SE_OPENING03);
            }
            else if (type == 9)
            {
                this.BGMManager.PlayOneShot(this.SE_OPENING04);
            }
            else if (type == 10)
            {
                this.BGMManager.PlayOneShot(this.SE_OPENING05);
            }
            else if (type == 11)
            {
                this.BGMManager.PlayOneShot(this.SE_GS1_1);
            }
            else if (type == 12)
            {
                this.BGMManager.PlayOneShot(this.SE_GS1_2);
            }
            else if (type == 13)
            {
                this.BGMManager.PlayOneShot(this.SE_GS2_1);
            }
            else if (type == 14)
            {
                // Code 14 moves on to SE_GS3_1, because SE_GS2_2 was given code 42 at the end of
                // the chain.
                this.BGMManager.PlayOneShot(this.SE_GS3_1);
            }
            else if (type == 15)
            {
                this.BGMManager.PlayOneShot(this.SE_GS3_2);
            }
            else if (type == 16)
            {
                this.BGMManager.PlayOneShot(this.SE_GS4_1);
            }
            else if (type == 17)
            {
                this.BGMManager.PlayOneShot(this.SE_GS4_2);
            }
            else if (type == 18)
            {
                this.BGMManager.PlayOneShot(this.SE_GS4_3);
            }
            else if (type == 19)
            {
                this.BGMManager.PlayOneShot(this.SE_GS4_4);
            }
            else if (type == 20)
            {
                this.BGMManager.PlayOneShot(this.SE_GS5_1);
            }
            else if (type == 21)
            {
                this.BGMManager.PlayOneShot(this.SE_GS5_2);
            }
            else if (type == 22)
            {
                this.BGMManager.PlayOneShot(this.SE_GS5_3);
            }
            else if (type == 23)
            {
                this.BGMManager.PlayOneShot(this.SE_PS1_1);
            }
            else if (type == 24)
            {
                this.BGMManager.PlayOneShot(this.SE_PS1_2);
            }
            else if (type == 25)
            {
                this.BGMManager.PlayOneShot(this.SE_PS1_3);
            }
            else if (type == 26)
            {
                this.BGMManager.PlayOneShot(this.SE_PS2_1);
            }
            else if (type == 27)
            {
                this.BGMManager.PlayOneShot(this.SE_PS2_2);
            }
            else if (type == 28)
            {
                this.BGMManager.PlayOneShot(this.SE_PS3_1);
            }
            else if (type == 29)
            {
                this.BGMManager.PlayOneShot(this.SE_PS3_2);
            }
            else if (type == 30)
            {
                this.BGMManager.PlayOneShot(this.SE_PS3_3);
            }
            else if (type == 31)
            {
                this.BGMManager.PlayOneShot(this.SE_PS3_4);
            }
            else if (type == 32)
            {
                this.BGMManager.PlayOneShot(this.SE_PS4_1);
            }
            else if (type == 33)
            {
                this.BGMManager.PlayOneShot(this.SE_PS4_2);
            }
            else if (type == 34)
            {
                this.BGMManager.PlayOneShot(this.SE_PS5_1);
            }
            else if (type == 35)
            {
                this.BGMManager.PlayOneShot(this.SE_PS5_2);
            }
            else if (type == 36)
            {
                this.BGMManager.PlayOneShot(this.SE_PS5_3);
            }
            else if (type == 37)
            {
                this.BGMManager.PlayOneShot(this.SE_ENDING01);
            }
            else if (type == 38)
            {
                this.BGMManager.PlayOneShot(this.SE_ENDING02);
            }
            else if (type == 39)
            {
                this.BGMManager.PlayOneShot(this.SE_ENDING03);
            }
            else if (type == 40)
            {
                this.BGMManager.PlayOneShot(this.SE_ENDING04);
            }
            else if (type == 41)
            {
                this.BGMManager.PlayOneShot(this.SE_ENDING05);
            }
            else if (type == 42)
            {
                // The only path that plays SE_GS2_2. SE.EX_BOMB names this code.
                this.BGMManager.PlayOneShot(this.SE_GS2_2);
            }
        }
        else
        {
            // A sound-effect call made while sound is off also stops the music and clears
            // currentBGM, just as PlayBGM does in that state.
            if (this.BGMManager.isPlaying)
            {
                this.BGMManager.Stop();
            }
            this.currentBGM = 0;
        }
    }

    /// <summary>
    /// Stops the music regardless of SoundState. Resetting currentBGM makes the next PlayBGM call
    /// restart even the track that was just playing.
    /// </summary>
    public void StopBGM()
    {
        Debug.Log("StopBGM");
        if (this.BGMManager.isPlaying)
        {
            this.BGMManager.Stop();
        }
        this.currentBGM = 0;
    }

    private void Update()
    {
    }
}
