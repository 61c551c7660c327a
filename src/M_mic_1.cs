/*
 * Turns microphone input into projectile launches for a player-controlled object. Start loops the
 * default microphone into the attached AudioSource and plays it. Each Update then averages that
 * source's output into a loudness value, moves and turns the object from WASD keys, and spawns the
 * sonic prefab either on the Space key or when loudness falls in one of two bands. SonicTimer and
 * SonicCD form one cooldown shared by both launch paths.
 */
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(AudioSource))]

public class M_mic_1 : MonoBehaviour {

    public int t_maxtalk = 200;

    public int t_talk = 0;

    /// <summary>
    /// Must be true for loudness to launch projectiles; the Space key path does not check it.
    /// </summary>
    public bool t_bool = true;

    /// <summary>
    /// Scales the averaged sample magnitude into loudness; with the default 2000, an average of
    /// 0.005 gives 10, which is inside the weaker launch band.
    /// </summary>
    public float sensitivity = 2000;

    public float loudness = 0;

    public FFTWindow fftWindow = new FFTWindow();

    public float frequency = 0;  

    public int audioSampleRate = 44100;

    public float minThreshold = 0f;

    public AudioSource audioSource;

    public string microphone;

    public List<string> options = new List<string>();

    public float moveSpeed = 10f;

    public static void SetSensitivity(float sensitivity) {

        if (sensitivity >= 5 && sensitivity <= 500) {

        } else {

            Debug.Log("sensitivity out of range");

        }

    }

    public static void SetThreshold(float threshold) {

        if (threshold >= 0 && threshold <= 5) {

        } else {

            Debug.Log("Threshold out of range");

        }

    }

    /// <summary>
    /// Averages the absolute values of 256 samples from channel 0 of what the AudioSource is
    /// playing, which is the looped microphone clip; needs _audio from Awake.
    /// </summary>
    public float GetMicVolume() {

        float[] waveData = new float[256];

        float levelSum = 0;

        _audio.GetOutputData(waveData, 0);

        foreach (float wave in waveData) {

            levelSum += Mathf.Abs(wave);

        }

        return levelSum / 256;

    }

    private void volume() {

        loudness = GetMicVolume() * sensitivity;

    }

    private AudioSource _audio;

    IEnumerator Example() {

        yield return new WaitForSeconds(1);

    }

    private void Awake() {

        _audio = GetComponent<AudioSource>();

    }

    public string Name;

    public GameObject PlayerRot;

    public Transform player;

    public Material mat;

    public GameObject sonic;

    public GameObject Gun;

    public float ShootForce = 0;

    public float SonicTimer = 0;

    public float SonicTimer_CD = 0;

    /// <summary>
    /// True while launches are blocked; each launch sets it, and Update clears it once SonicTimer
    /// reaches SonicTimer_CD.
    /// </summary>
    bool SonicCD = false;



    void Start() {

        // Keeps the first device in microphone when that field is null and lists every device in
        // options; the recording below passes null, which asks Unity for the default device.
        foreach (var device in Microphone.devices) {

            if (microphone == null) {

                microphone = device;

            }

            options.Add(device);

        }

        SonicTimer = 0;

        // The clip loops over a 100-second buffer, so recording keeps running.
        _audio.clip = Microphone.Start(null, true, 100, audioSampleRate);  // 设置音频输入采样率

        _audio.mute = false;

        // This blocks the frame until the device has written samples, so Play does not start on an
        // empty clip. Without a recording there is nothing to wait for.
        while (Microphone.IsRecording(null) && !(Microphone.GetPosition(null) > 0)) { } // wait until the recording has started

        _audio.Play();  // play the recording



    }

    /// <summary>
    /// W and S move at a fixed one unit per second, independent of moveSpeed, while A and D turn at
    /// moveSpeed times 100 degrees per second, which is 1000 with the default.
    /// </summary>
    private void move() {

        if (Input.GetKey("w"))

            transform.position += transform.forward * Time.deltaTime;

        if (Input.GetKey("s"))

            transform.position -= transform.forward * Time.deltaTime;



        if (Input.GetKey("a"))

            gameObject.transform.Rotate(new Vector3(0, -moveSpeed * 100 * Time.deltaTime, 0));



        if (Input.GetKey("d"))

            gameObject.transform.Rotate(new Vector3(0, moveSpeed * 100 * Time.deltaTime, 0));

    }

    void Update() {



        volume();

        // The timer is advanced later in the frame, so the cooldown is released on the frame after
        // SonicTimer reaches SonicTimer_CD.
        if (SonicTimer >= SonicTimer_CD) {

            SonicCD = false;

        }



        move();



        Sonic();





        loudness = GetMicVolume() * sensitivity;

        t_talk++;

        SonicTimer += Time.deltaTime;



        // Both bounds are exclusive: loudness of 5 or less, exactly 25, or 500 and above launches
        // nothing, and the louder band doubles the force.
        if (loudness > 5f && loudness < 25f) {

            if (t_bool == true) {

                if (!SonicCD) {

                    SonicTimer = 0;

                    SonicCD = true;

                    GameObject go = Instantiate(sonic, transform.position, transform.rotation);

                    go.GetComponent<Rigidbody>().AddForce(go.transform.forward * ShootForce);

                    // SonicTimer was just set to 0, so this releases the cooldown at once only
                    // when SonicTimer_CD is 0 or negative.
                    if (SonicTimer >= SonicTimer_CD) {

                        SonicCD = false;

                    }



                }

            }

        } else if (loudness > 25f && loudness < 500f) {

            if (t_bool == true) {

                if (!SonicCD) {

                    SonicTimer = 0;

                    SonicCD = true;



                    GameObject go = Instantiate(sonic, transform.position, transform.rotation);

                    go.GetComponent<Rigidbody>().AddForce(go.transform.forward * ShootForce * 2);

                    if (SonicTimer >= SonicTimer_CD) {

                        SonicCD = false;

                    }

                }

            }

        }



        // Each frame, writes the player position into the material vector property whose name is
        // held in Name.
        if (player != null) {

            mat.SetVector(Name, player.position);

        } else {

            Debug.Log("123");

        }

    }



    void Sonic() {
        // Shares the cooldown with the loudness launches and always applies single ShootForce.
        if (Input.GetKeyDown(KeyCode.Space) && !SonicCD) {
            SonicTimer = 0;
            SonicCD = true;
            GameObject go = Instantiate(sonic, transform.position, transform.rotation);
            go.GetComponent<Rigidbody>().AddForce(go.transform.forward * ShootForce);
            if (SonicTimer >= SonicTimer_CD) {
                SonicCD = false;
            }
        }
    }

}
