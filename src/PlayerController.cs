/*
 * Runs the player for one level: it loads encrypted save data, steers the player around its parent
 * by tilt or touch buttons, counts score, burns fuel in Classic, and reacts to trigger tags for
 * death, stars, money, speed boosts and a timed shooting mode. StartGame starts spawning and sets
 * startGame, after which Update counts and steers. Dead and RanOutOfFuel save, stop the spawner
 * and hand over to UI_Controller, and Restart or AddFuel_ADS reset state for the next run.
 * PlayerSaveData holds control mode, money, sensitivity and sound flag as JSON, while best scores
 * go to PlayerPrefs per level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

[System.Serializable]
public class PlayerSaveData
{
    /// <summary>
    /// JsonUtility serializes these public fields; without a save the defaults here apply, with
    /// control at its first enum value, Accelerator.
    /// </summary>
    public GameControl control;
    public int moneyCount;
    public float sensitivity = 50;
    public bool sound = true;

    /// <summary>
    /// LoadData starts from this constructor and keeps its defaults when no save exists.
    /// </summary>
    public PlayerSaveData()
    {

    }

    public PlayerSaveData(GameControl gameControl, float sen, bool sounds)
    {
        control = gameControl;
        sensitivity = sen;
        sound = sounds;
        moneyCount = 0;
    }
}

public class PlayerController : MonoBehaviour
{
    #region Константы
    // Максимальное значение топлива
    private const float MAX_FUEL_VALUE = 1000;

    // Максимальное количество пуль у игрока
    private const int MAX_BULLET = 50;

    /// <summary>
    /// The same persistentDataPath location is built on every platform.
    /// </summary>
    private const string playerSaveDataName = "save.json";
    #endregion

    #region Переменные

    [Header("Текущий тип уровня")]
    public Level currentLevel;

    public Text scoreTextFw;

    public Text scoreTextBk;

    public Text starCountText;

    public Text maxScoreTextFw;

    public Text maxScoreTextBk;

    public Slider sensitivitySlider;

    public Slider fuelSlider;

    public Animator playerMove;

    public Animator starAnim;

    public SpawnObjects spawner;

    public UI_Controller ui_controller;

    public Transform bulletStartPos;

    public GameObject shotButton;

    public AudioSource audioSource;

    public AudioClip coinsPickUpClip, accelerationClip, collisionClip, shootingClip, cosmoFillingClip;

    /// <summary>
    /// The parent is the pivot: steering rotates this object around the parent's position about its
    /// forward axis.
    /// </summary>
    private Transform moverTransform;

    private float accelerateX;

    private bool dead;

    private int score;

    private int maxScore;

    private int starCount;

    private float fuel;

    /// <summary>
    /// Update does nothing unless startGame is set and neither dead nor isStopped is; isStopped
    /// marks a fuel-out.
    /// </summary>
    private bool isStopped, startGame;

    /// <summary>
    /// At most one of these is true, because each setter ignores input while the other is held.
    /// </summary>
    private bool leftClick, rightClick;

    public float torqueForce = 10;

    public float sensitivity = 20;

    /// <summary>
    /// Fuel restored for each collected star when a Cosmo-Filling is touched.
    /// </summary>
    public float fillOneStar = 100;

    [Header("Расход топлива на 1 секунду")]
    public float fuelConsuption = 1;

    /// <summary>
    /// Seconds the shot button stays shown after a Cosmo-War pickup.
    /// </summary>
    public float shotingTime = 12;

    private int bulletCount = 20;

    /// <summary>
    /// Pool id of the bullet prefab; Shot fires only if the pool holds a free instance of it.
    /// </summary>
    private readonly int bulletID = 9;

    private PlayerSaveData data;

    private Racer player;

    private Coroutine shootingCoroutine;

    #endregion

    #region Инициализация

    private void Awake()
    {
        // Loading in Awake means GetData is filled before any Start reads it, such as
        // UI_Controller.LoadInput.
        data = LoadData();
        sensitivity = data.sensitivity;
    }

    void Start()
    {
        moverTransform = transform.parent;
        // The parent must carry a Racer; PlayerRacer and speed boosts go through it.
        player = transform.parent.GetComponent<Racer>();

        // Fuel and its slider are set up only in Classic, the only level where Update consumes
        // fuel.
        if (currentLevel == Level.Classic)
        {
            fuel = MAX_FUEL_VALUE;
            fuelSlider.maxValue = MAX_FUEL_VALUE;
            fuelSlider.value = fuel;
        }

        switch (currentLevel)
        {
            case Level.Classic:
                // PlayerPrefs.GetInt returns 0 for an absent key, so a first run shows a best of
                // 0.
                maxScore = PlayerPrefs.GetInt("MaxScoreClassic");
                maxScoreTextFw.text = maxScore.ToString();
                maxScoreTextBk.text = maxScore.ToString();
                break;
            case Level.Energy:
                maxScore = PlayerPrefs.GetInt("MaxScoreEnergy");
                maxScoreTextFw.text = maxScore.ToString();
                maxScoreTextBk.text = maxScore.ToString();
                break;
            case Level.Accuracy:
                maxScore = PlayerPrefs.GetInt("MaxScoreAccuracy");
                maxScoreTextFw.text = maxScore.ToString();
                maxScoreTextBk.text = maxScore.ToString();
                break;
            case Level.Racing:
                maxScore = PlayerPrefs.GetInt("MaxScoreRacing");
                maxScoreTextFw.text = maxScore.ToString();
                maxScoreTextBk.text = maxScore.ToString();
                break;
        }
    }

    #endregion

    #region Основной цикл

    private void Update()
    {
        if (dead || isStopped || !startGame)
            return;

        // Score grows by 10 per rendered frame, so one second at 60 frames adds 600.
        score += 10;

        // The shown best follows the live score once beaten; PlayerPrefs is updated only in
        // SaveData.
        if (score > maxScore)
        {
            maxScore = score;
            maxScoreTextFw.text = score.ToString();
            maxScoreTextBk.text = score.ToString();
        }

        if (currentLevel == Level.Classic)
        {
            // Fuel falls by fuelConsuption per second; in the frame after it goes negative it is
            // clamped to 0 and RanOutOfFuel runs, which sets isStopped so this happens once per
            // run.
            if (fuel > 0)
            {
                fuel -= Time.deltaTime * fuelConsuption;
                fuelSlider.value = fuel;
            }
            else if (fuel < 0)
            {
                fuel = 0;
                RanOutOfFuel();
            }
        }

        scoreTextFw.text = score.ToString();
        scoreTextBk.text = score.ToString();

        if(data.control == GameControl.Accelerator)
        {
            // Tilt is negated so a rightward tilt, positive x, turns the same way as the right
            // button's negative angle. The step in degrees is torqueForce × tilt × sensitivity ×
            // deltaTime, for example 10 × 0.5 × 20 × 0.02 = 2.
            accelerateX = -Input.acceleration.x;

            if (accelerateX != 0)
            {
                transform.RotateAround(moverTransform.position, moverTransform.forward, torqueForce * accelerateX * sensitivity * Time.deltaTime);
            }
        }
        else if(data.control == GameControl.Touches)
        {
            // Left turns by a positive angle, right by the same angle negated.
            if (leftClick)
            {
                transform.RotateAround(moverTransform.position, moverTransform.forward, torqueForce * sensitivity * Time.deltaTime);
            }
            else if (rightClick)
            {
                transform.RotateAround(moverTransform.position, moverTransform.forward, -torqueForce * sensitivity * Time.deltaTime);
            }
        }
    }

    #endregion

    #region Обработка столкновений

    /// <summary>
    /// Each tag is tested on its own. Obstacles and crystals end the run, and stars and money are
    /// returned to the pool here. Cosmo-Filling, Cosmo-War and Acceleration objects stay active
    /// after pickup.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Obstacle")
        {
            PlaySound(collisionClip);
            Dead();
        }

        if (other.tag == "Cosmo_Crystal")
        {
            PlaySound(collisionClip);
            Dead();
        }

        if (other.tag == "Star")
        {
            PlaySound(coinsPickUpClip);
            AddStar();
            spawner.pool.Despawn(other.gameObject);
        }

        if (other.tag == "Cosmo-Filling")
        {
            // Each touch starts its own CosmoFilling, which spends every collected star on fuel.
            StartCoroutine(CosmoFilling());
        }

        if(other.tag == "Cosmo-War")
        {
            InitWar();
        }

        if(other.tag == "Money")
        {
            PlaySound(coinsPickUpClip);
            spawner.pool.Despawn(other.gameObject);
            AddMoney(1, false);
        }

        if(other.tag == "Acceleration")
        {
            PlaySound(accelerationClip);
            player.AddSpeedToRacer();
        }
    }

    #endregion

    #region Использование внутренних функций

    private void AddStar()
    {
        // The star display appears with the first star and is hidden again when stars are spent or
        // on Restart.
        if (starCount == 0)
        {
            starAnim.gameObject.SetActive(true);
        }

        starCount++;
        starCountText.text = starCount.ToString();
        starAnim.CrossFade("StarAdd", 0, 0, 0);
    }

    private void Dead()
    {
        // Saving first stores money and the best score before the UI takes over.
        SaveData();

        dead = true;
        startGame = false;

        // isStopped is false on a death, so the spawner clears its objects without easing to a
        // halt.
        spawner.StopSpawn(isStopped);
        ui_controller.Dead();
    }

    /// <summary>
    /// dead and isStopped stay false here, so the next StartGame does not call Restart and the
    /// score is not reset.
    /// </summary>
    public void FinishRace()
    {
        startGame = false;
        spawner.StopSpawn(isStopped);
    }

    private void RanOutOfFuel()
    {
        SaveData();

        // Setting isStopped before StopSpawn makes the spawner animator slow to zero, matching
        // StopPlayer below.
        isStopped = true;
        startGame = false;

        spawner.StopSpawn(isStopped);
        StartCoroutine(StopPlayer());
        ui_controller.RanOutOfFuel();
    }

    private void InitWar()
    {
        // A new pickup refills to 50 bullets and restarts the timer, so the shooting window
        // extends rather than stacking two timers.
        bulletCount = MAX_BULLET;
        shotButton.SetActive(true);

        if (shootingCoroutine != null)
        {
            StopCoroutine(shootingCoroutine);
        }
        shootingCoroutine = StartCoroutine(DeactivateShooting());
    }

    private void PlaySound(AudioClip clip)
    {
        // Sound depends on the Sounds key in PlayerPrefs; an absent key reads as 0 and nothing
        // plays.
        if (PlayerPrefs.GetInt("Sounds") == 1)
        {
            audioSource.PlayOneShot(clip);
        }
    }

    #endregion

    #region Публичные функции

    /// <summary>
    /// Money is always added in memory. Pickups pass false and reach the save at the next death,
    /// fuel-out or other save.
    /// </summary>
    public void AddMoney(int numbers, bool savePlayerData)
    {
        data.moneyCount += numbers;

        if (savePlayerData)
        {
            SaveData();
        }
    }

    public void PreloadPlayer()
    {
        if (currentLevel == Level.Classic)
        {
            // Resets the Classic animators to 0.6 after a fuel-out has slowed them to 0.
            playerMove.speed = 0.6f;
            spawner.spawnerMove.speed = 0.6f;
        }
    }

    public void Restart()
    {
        dead = false;
        isStopped = false;
        score = 0;
        starCount = 0;

        if (currentLevel == Level.Classic)
        {
            starCountText.text = starCount.ToString();
            starAnim.CrossFade("StarWinShow", 0);
            starAnim.gameObject.SetActive(false);
            // The slider is not refreshed here and catches up on the next Update.
            fuel = MAX_FUEL_VALUE;
        }

        scoreTextFw.text = score.ToString();
        scoreTextBk.text = score.ToString();
    }

    public void ChangeSensitivity()
    {
        // Driven by the slider; each change rewrites the save.
        sensitivity = sensitivitySlider.value;
        data.sensitivity = sensitivity;

        SaveData();
    }

    public void StartGame()
    {
        if (dead || isStopped)
        {
            Restart();
        }

        // StopAllCoroutines cancels any running StopPlayer, CosmoFilling or DeactivateShooting, so
        // a refill or shooting window does not carry into the new run.
        StopAllCoroutines();

        if (currentLevel == Level.Classic)
        {
            shotButton.SetActive(false);

            playerMove.speed = 0.6f;
        }

        spawner.StartSpawn();
        startGame = true;
    }

    public void Shot()
    {
        // A bullet is counted as used only when the pool returned one. A press with no bullets
        // left hides the button.
        if (bulletCount > 0)
        {
            PlaySound(shootingClip);

            GameObject bullet = PoolObjects.Instance.SpawnGoByID(bulletStartPos.position, bulletStartPos.rotation, bulletID);

            if (bullet != null)
            {
                bullet.GetComponent<Bullet>().Shot();
                bulletCount--;
            }
        }
        else
        {
            shotButton.SetActive(false);
        }
    }

    public PlayerSaveData GetData
    {
        get { return data; }
    }

    public int GetMoneyCount
    {
        get { return data.moneyCount; }
    }

    public Racer PlayerRacer
    {
        get { return player; }
    }

    #endregion

    #region Обработка инпута

    public void SetControl(GameControl control)
    {
        data.control = control;
    }

    public void LeftClick(bool isClick)
    {
        if(!rightClick)
            leftClick = isClick;
    }

    public void RightClick(bool isClick)
    {
        if(!leftClick)
            rightClick = isClick;
    }

    #endregion

    #region Использование дополнительных функций

    public void AddFuel_ADS()
    {
        // Resumes after a fuel-out with 500 of the 1000 maximum, keeping score, stars and money.
        // The slider catches up on the next Update.
        fuel = 500;
        dead = false;
        isStopped = false;
        startGame = true;
        spawner.StartSpawn();
        playerMove.speed = 0.6f;
    }

    #endregion

    #region Работа с корутинами

    private IEnumerator StopPlayer()
    {
        while (playerMove.speed != 0)
        {
            // Takes deltaTime off the speed each step, clamped to 0..1, so from 0.6 it stops after
            // about 0.6 s of frames.
            playerMove.speed = Mathf.Clamp(playerMove.speed - Time.deltaTime, 0f, 1f);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    private IEnumerator DeactivateShooting()
    {
        yield return new WaitForSeconds(shotingTime);

        shotButton.SetActive(false);
    }

    private IEnumerator CosmoFilling()
    {
        // t is the pause between stars: 5 stars take 1 s. Each adds fillOneStar up to 1000, so
        // with 900 fuel and 100 per star, the first fills the tank and the rest add nothing.
        float t = 0.2f;

        starAnim.CrossFade("StarMinus", 0, 0, 0);

        while (starCount != 0)
        {
            starCount--;
            starCountText.text = starCount.ToString();

            fuel = Mathf.Clamp(fuel + fillOneStar, 0, MAX_FUEL_VALUE);

            PlaySound(cosmoFillingClip);

            yield return new WaitForSeconds(t);
        }

        starAnim.CrossFade("StarWinShow", 0);
        starAnim.gameObject.SetActive(false);
    }

    #endregion

    #region Работа с данными игрока

    public void SaveData()
    {
        // LoadData reverses this with Crypto.DecryptStringAES, so both must agree for a save to
        // load back.
        string data_JSON = JsonUtility.ToJson(data);
        string encrypted = Crypto.EncryptStringAES(data_JSON);
        string path = Application.persistentDataPath + "/" + playerSaveDataName;

        if(Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/" + playerSaveDataName;
        }

        if(Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = Application.persistentDataPath + "/" + playerSaveDataName;
        }

        File.WriteAllText(path, encrypted);

        // Only the current level's best is written, and only when it beats the stored value.
        switch (currentLevel)
        {
            case Level.Classic:
                if (PlayerPrefs.GetInt("MaxScoreClassic") < maxScore)
                {
                    PlayerPrefs.SetInt("MaxScoreClassic", maxScore);
                }
                break;
            case Level.Energy:
                if (PlayerPrefs.GetInt("MaxScoreEnergy") < maxScore)
                {
                    PlayerPrefs.SetInt("MaxScoreEnergy", maxScore);
                }
                break;
            case Level.Accuracy:
                if (PlayerPrefs.GetInt("MaxScoreAccuracy") < maxScore)
                {
                    PlayerPrefs.SetInt("MaxScoreAccuracy", maxScore);
                }
                break;
            case Level.Racing:
                if (PlayerPrefs.GetInt("MaxScoreRacing") < maxScore)
                {
                    PlayerPrefs.SetInt("MaxScoreRacing", maxScore);
                }
                break;
        }
    }

    private PlayerSaveData LoadData()
    {
        PlayerSaveData playerSaveData = new PlayerSaveData();
        string path = Application.persistentDataPath + "/" + playerSaveDataName;

        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/" + playerSaveDataName;
        }

        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = Application.persistentDataPath + "/" + playerSaveDataName;
        }

        // Without a save, the constructor defaults are returned and an error is logged; the save
        // is created on the first SaveData.
        if (File.Exists(path))
        {
            string text = File.ReadAllText(path);
            string decrypted = Crypto.DecryptStringAES(text);
            playerSaveData = JsonUtility.FromJson<PlayerSaveData>(decrypted);
        }
        else
        {
            Debug.LogError("Not Found PlayerSaveData File");
        }

        return playerSaveData;
    }

    #endregion
}
