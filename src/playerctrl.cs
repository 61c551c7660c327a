/*
 * Player controller. WASD moves and turns the player, health changes stay within 0..maxHealth, and
 * sonic pulses fire from Space or from microphone loudness. Start records the microphone in a loop
 * into the AudioSource and plays it. Each frame, the average output amplitude times sensitivity
 * decides between a sense pulse whose power grows with loudness and a full-power attack pulse.
 * Space and voice share one cooldown: SonicCD is set on each launch and cleared once SonicTimer
 * reaches SonicTimer_CD.
 */
using System.Collections.Generic;
using UnityEngine;

public class playerctrl : MonoBehaviour
{
    private Rigidbody rb;
    public int health;
    public int maxHealth;
    public Material mat;
    public string Name;
    public GameObject PlayerRot;
    public Transform player;
    public GameObject sonic;
    public GameObject Gun;
    public float moveSpeed = 10;
    public float ShootForce = 0;
    public bool SonicCD = false;
    public float SonicTimer;
    public float SonicTimer_CD;
    public int t_talk = 0;
    public int t_maxtalk = 200;
    public bool t_bool = true;
    public float sensitivity = 2000f;
    public float loudness = 0;
    public int audioSampleRate = 44100;
    public float minThreshold = 0;

    private AudioSource _audio;
    public FFTWindow fftWindow;
    public float frequency = 0f;
    public AudioSource audioSource;
    public List<string> options = new List<string>();
    public string microphone;

    private void Awake()
    {
        _audio = GetComponent<AudioSource>();
        health = maxHealth;
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        // Remembers the first listed device and collects every device name into options, though
        // recording below uses the default device (null).
        foreach (string device in Microphone.devices)
        {
            if (null == this.microphone)
            {
                this.microphone = device;
            }
            this.options.Add(device);
        }
        SonicTimer = 0f;
        // Records a looping 100-second clip at audioSampleRate into the AudioSource.
        this._audio.clip = Microphone.Start(null, true, 100, this.audioSampleRate);
        this._audio.mute = false;
        
        // Waits until the microphone has written samples, so playback starts with data. Without a
        // recording there is nothing to wait for.
        while (Microphone.IsRecording(null) && !(Microphone.GetPosition(null) > 0)) { }
        this._audio.Play();
    }

    void Update()
    {
        volume();
        if (SonicTimer >= SonicTimer_CD)
        {
            SonicCD = false;
        }
        move();
        Sonic();
        loudness = GetMicVolume() * sensitivity;
        t_talk++;
        SonicTimer += Time.deltaTime;

        if (loudness >= 2 && loudness <= 12 && (t_bool = true) == true)
        {
            // Maps loudness 2..12 onto power 0..1; loudness 7 gives 0.5, hence power 60 and
            // duration 3.5.
            float power = (loudness - 2) / (10);
            if (SonicCD == false)
            {
                SonicTimer = 0;
                SonicCD = true;
                GameObject s = Instantiate(GameManager.Instance.GetSenseSonic().gameObject, transform.position, transform.rotation);
                s.GetComponent<Sonic>().Launch(s.transform.forward, GameManager.Instance.GetNormalizedPower(power), GameManager.Instance.GetNormalizedDuration(power));
                // SonicTimer was just zeroed, so this clears the cooldown only when SonicTimer_CD
                // is 0 or less.
                if (SonicTimer >= SonicTimer_CD)
                {
                    SonicCD = false;
                }
            }
        }

        // Louder input, above 12 and up to 500, fires an attack pulse at power 80 and duration 5;
        // above 500 nothing fires.
        if (loudness > 12 && loudness <= 500 && (t_bool = true) == true)
        {
            if (SonicCD == false)
            {
                SonicTimer = 0;
                SonicCD = true;
                GameObject s = Instantiate(GameManager.Instance.GetAttackSonic().gameObject, transform.position, transform.rotation);
                s.GetComponent<Sonic>().Launch(s.transform.forward, GameManager.Instance.GetNormalizedPower(1), GameManager.Instance.GetNormalizedDuration(1));
                if (SonicTimer >= SonicTimer_CD)
                {
                    SonicCD = false;
                }
                // Each attack launch writes the player position into the material property named
                // by Name.
                if (player != null)
                    mat.SetVector(Name, player.position);
                else
                    Debug.Log("123");
            }
        }
    }

    public float GetMicVolume()
    {
        float[] samples = new float[256];
        float vocalVolume = 0;
        // Reads the latest 256 samples of channel 0 being played, which is the looping microphone
        // clip.
        _audio.GetOutputData(samples, 0);
        foreach (var sample in samples)
        {
            vocalVolume += Mathf.Abs(sample);
        }
        // Mean absolute amplitude: with sensitivity 2000, a mean of 0.0035 gives loudness 7.
        return vocalVolume / 256;
    }

    void volume()
    {
        loudness = GetMicVolume() * sensitivity;
    }

    void move()
    {
        if (Input.GetKey("w"))
        {
            // Forward and back move one unit per second; moveSpeed only scales turning, at
            // moveSpeed*100 degrees per second.
            transform.position += transform.forward * Time.deltaTime;
        }
        if (Input.GetKey("s"))
        {
            transform.position -= transform.forward * Time.deltaTime;
        }
        if (Input.GetKey("a"))
        {
            gameObject.transform.Rotate(new Vector3(0, -moveSpeed * 100 * Time.deltaTime, 0));
        }
        if (Input.GetKey("d"))
        {
            gameObject.transform.Rotate(new Vector3(0, moveSpeed * 100 * Time.deltaTime, 0));

        }
    }
    void Sonic()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (SonicCD == false)
            {
                SonicTimer = 0;
                SonicCD = true;
                GameObject s = Instantiate(GameManager.Instance.GetSenseSonic().gameObject, transform.position,transform.rotation);
                // Space fires a mid-strength sense pulse: power 60, duration 3.5.
                s.GetComponent<Sonic>().Launch(s.transform.forward, GameManager.Instance.GetNormalizedPower(0.5f), GameManager.Instance.GetNormalizedDuration(0.5f));
                if (SonicTimer >= SonicTimer_CD)
                {
                    SonicCD = false;
                }
            }
        }
    }

    public void Healed(int value)
    {
        health += value;
        health = Mathf.Clamp(health, 0, maxHealth);
    }
    public void Damaged(int value)
    {
        health -= value;
        health = Mathf.Clamp(health, 0, maxHealth);
        // Every hit asks GameManager to check for game over, which fires once health reaches 0.
        GameManager.Instance.UpdateGameOver();
    }
}
