/*
 * Runs the player of a vertical jumping minigame. Time stays frozen until the first tap. After
 * that, each frame applies tilt steering and gravity, bounces the player off any "Platform" found
 * by a short downward raycast, picks up nearby coins, and raises the score and camera with each
 * new height record. Platforms come from a fixed pool, PlatformList, and are reused in order. Each
 * time the newest one falls far enough below spawnPosition, the next one is given a new type,
 * width, position and sometimes a coin. Falling below the screen ends the run and reports the
 * score and coins to Game1_Manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game1_Player : MonoBehaviour {

    public GameObject ray;
    public float moveSpeed;
    public float jumpSpeed;
    public float gravity;
    public AudioClip audioCoin;
    public AudioClip audioJump;
    public AudioClip audioDead;
    public GameObject platform;
    public GameObject cameraGo;

    private int score;
    public Vector3 dir;
    private Vector3 screen;
    private bool dead;
    private bool updateRay = true;
    private float bestYPosition;
    private GameObject lastPlatform;

    public Transform spawnPosition;
    public float spawnDistance;
    public GameObject coinsPrefab;
    public GameObject petogotchiSprite;
    private int totalCoins;
    public int collectedCoins;

    public List<GameObject> PlatformList;
    public int lastPlatformIndex;
    public PlatformTypes lastPlatformType;
    public enum PlatformTypes {NORMAL, MOVING, BREAKEABLE};


    tk2dTextMesh scoreLabel;
    tk2dTextMesh coinsLabel;

    public bool readyToStart;
    public GameObject tapToPlay;
    public GameObject tapToPlayInstance;

    private void Awake()
    {
        // MoveUpdate scales motion by Time.smoothDeltaTime, so the player stays still until the
        // first tap in Update sets the time scale back to 1.
        Time.timeScale = 0;
    }

	private void Start ()
    {
        collectedCoins = 0;
        score = 0;
        Game1_Manager.SetPetogotchiSprite(18);
        readyToStart = false;
        tapToPlayInstance = (GameObject)Instantiate(tapToPlay, new Vector3(tapToPlay.transform.position.x, GameObject.Find("Background").transform.position.y - 1, tapToPlay.transform.position.z) , tapToPlay.transform.rotation);
        tapToPlayInstance.GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("TapToPlay");
        tapToPlayInstance.GetComponent<tk2dTextMesh>().Commit();
        // The last pool entry counts as the newest platform, so the first InstantiatePlatform call
        // wraps the index to 0 and reuses the first entry.
        lastPlatform = PlatformList[PlatformList.Count - 1];
        lastPlatformIndex = PlatformList.Count - 1;
        lastPlatformType = PlatformTypes.NORMAL;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        scoreLabel = GameObject.Find("ScoreText").GetComponent<tk2dTextMesh>();
        coinsLabel = GameObject.Find("CoinsText").GetComponent<tk2dTextMesh>();
        petogotchiSprite = GameObject.Find("Sprites");
    }
	
	private void Update () {

        if (!readyToStart && Input.GetMouseButtonDown(0))
        {
            Time.timeScale = 1;
            readyToStart = true;
            Destroy(tapToPlayInstance);
        }
        if (!dead)
        {
            MoveUpdate();
            UpdateRay();
            // A coin within half a unit of the pet is picked up.
            foreach (SpiningCoin coin in FindObjectsOfType(typeof(SpiningCoin)))
            {
                if (Vector3.Distance(coin.transform.position, transform.position) < 0.5f)
                {
                    collectedCoins++;
                    this.GetComponent<AudioSource>().clip = audioCoin;
                    this.GetComponent<AudioSource>().Play();
                    Destroy(coin.gameObject);
                }
            }
            // This screen position is also what MoveUpdate reads on the next frame to keep the
            // player away from the side edges.
            screen = Camera.main.WorldToScreenPoint(transform.position);
            // The player dies once more than 50 pixels below the bottom of the screen. After that
            // the !dead block stops running, so EndGame is called once.
            if (screen.y < -50)
            {
                dead = true;
                this.GetComponent<AudioSource>().clip = audioDead;
                this.GetComponent<AudioSource>().Play();
                // The bonus uses integer division: score 57 with 3 collected coins gives 3 + 5 =
                // 8.
                totalCoins = collectedCoins + (score / 10);
                GameObject.Find("MiniGameManager").GetComponent<Game1_Manager>().EndGame(score, collectedCoins, totalCoins);        
            }

            // Score, labels and camera change only on a new height record, so falling never lowers
            // them.
            if (transform.position.y > bestYPosition)
            {
                bestYPosition = transform.position.y;
                // Score is the distance from the world origin, so sideways offset also counts;
                // position (3, 4, 0) gives 5.
                score = (int)Vector3.Distance(new Vector3(0, 0, 0), transform.position);
                if (readyToStart) { scoreLabel.text = score.ToString(); coinsLabel.text = collectedCoins.ToString(); }
                else {scoreLabel.text = "0"; coinsLabel.text = "0"; }
                scoreLabel.Commit();
                coinsLabel.Commit();
                // The camera keeps x at 0 and z at -10 and follows only the best height reached.
                cameraGo.transform.position = new Vector3(0, bestYPosition, -10);
            }

            // When the newest platform lies more than spawnDistance below the spawn point, the
            // next pooled platform is moved up.
            if (lastPlatform.transform.position.y + spawnDistance < spawnPosition.position.y)
            {
                InstantiatePlatform();
                
            }
        }



    }

    private void MoveUpdate()
    {

        // Tilt has a dead zone of 0.1 either way. Positive acceleration.y moves the player left
        // and is ignored within 35 pixels of the left edge, and the mirror case applies on the
        // right.
        if ( (Input.acceleration.y > 0.1) && screen.x > 35)
        {
            dir.x = -Input.acceleration.y * moveSpeed;
        }
        else if ((Input.acceleration.y < -0.1) && screen.x < (Screen.width - 35))
        {
            dir.x = -Input.acceleration.y * moveSpeed;
        }
        else
        {
            dir.x = 0;
        }
        // The sprite faces the way of travel by the sign of its x scale; when dir.x is zero the
        // last facing is kept.
        if (dir.x < 0)
        {
            petogotchiSprite.transform.localScale = new Vector3(-1, petogotchiSprite.transform.localScale.y, petogotchiSprite.transform.localScale.z);
        }
        else if (dir.x > 0)
        {
            petogotchiSprite.transform.localScale = new Vector3(1, 1, 1);
        }
        

        // Vertical speed builds up under gravity each frame until a bounce resets it to jumpSpeed.
        dir.y -= gravity * Time.smoothDeltaTime;
        transform.Translate(dir * Time.smoothDeltaTime);
    }

    private void UpdateRay()
    {
        RaycastHit hit;

        // Any collider within 0.5 units below the ray object calls Jump, which bounces only off
        // objects tagged "Platform".
        if (updateRay && Physics.Raycast(ray.transform.position, Vector3.down, out hit, 0.5f))
        {
            updateRay = false;
            Jump(hit);
        }
    }

    private void Jump(RaycastHit _hit)
    {
        if (_hit.transform.gameObject.tag == "Platform")
        {
            dir.y = jumpSpeed;
            this.GetComponent<AudioSource>().clip = audioJump;
            this.GetComponent<AudioSource>().Play();
            // A breakable platform is deactivated after one bounce, and InstantiatePlatform
            // reactivates it when the pool index comes back round.
            if (_hit.transform.gameObject.GetComponent<Game1_Platform>().isBreakeable) { _hit.transform.gameObject.SetActiveRecursively(false); }
        }

        updateRay = true;
    }
        
    void InstantiatePlatform()
    {
        Transform center;
        Transform border;
        Transform borderL;
        Transform detail;
        float randomWidth;

        Vector3 platformPosition;
        
        MovingPlatform moving;

        // The index wraps so platforms are reused in list order; with 5 platforms, index 4 goes
        // back to 0.
        if (lastPlatformIndex >= PlatformList.Count - 1)
        {
            lastPlatformIndex = 0;
        }
        else{
            lastPlatformIndex++;
        }

        lastPlatform = PlatformList[lastPlatformIndex];
        lastPlatform.SetActiveRecursively(true);

        // Up to a score of 50 every platform is NORMAL and keeps its current sprites. After that,
        // rand runs 0–599: 0–299 gives NORMAL (50%), 300–499 BREAKEABLE (about 33%) and 500–599
        // MOVING (about 17%).
        if(score > 50)
        {
            int rand = Random.Range(0, 600);
            if (rand < 300)
            {
                lastPlatformType = PlatformTypes.NORMAL;
                GameSpritesManager.ChangeObjectSprite("TileSide", lastPlatform.transform.FindChild("BorderSprite").gameObject);
                GameSpritesManager.ChangeObjectSprite("TileSide", lastPlatform.transform.FindChild("BorderSpriteL").gameObject);
                GameSpritesManager.ChangeObjectSprite("TileMid", lastPlatform.transform.FindChild("CenterSprite").gameObject);
                GameSpritesManager.ChangeObjectSprite("Idle", lastPlatform.transform.FindChild("DetailSprite").gameObject);
            }
            else if (rand < 500)
            {
                lastPlatformType = PlatformTypes.BREAKEABLE;
                GameSpritesManager.ChangeObjectSprite("BrokenTileSide", lastPlatform.transform.FindChild("BorderSprite").gameObject);
                GameSpritesManager.ChangeObjectSprite("BrokenTileSide", lastPlatform.transform.FindChild("BorderSpriteL").gameObject);
                GameSpritesManager.ChangeObjectSprite("BrokenTileMid", lastPlatform.transform.FindChild("CenterSprite").gameObject);
                GameSpritesManager.ChangeObjectSprite("Broken", lastPlatform.transform.FindChild("DetailSprite").gameObject);
            }
            else
            {
                lastPlatformType = PlatformTypes.MOVING;
                GameSpritesManager.ChangeObjectSprite("MoveTileSide", lastPlatform.transform.FindChild("BorderSprite").gameObject);
                GameSpritesManager.ChangeObjectSprite("MoveTileSide", lastPlatform.transform.FindChild("BorderSpriteL").gameObject);
                GameSpritesManager.ChangeObjectSprite("MoveTileMid", lastPlatform.transform.FindChild("CenterSprite").gameObject);
                GameSpritesManager.ChangeObjectSprite("Idle", lastPlatform.transform.FindChild("DetailSprite").gameObject);
            }
        }
        else
        {
            lastPlatformType = PlatformTypes.NORMAL;
        }

        borderL = lastPlatform.transform.FindChild("BorderSpriteL");
        border = lastPlatform.transform.FindChild("BorderSprite");
        center = lastPlatform.transform.FindChild("CenterSprite");
        detail = lastPlatform.transform.FindChild("DetailSprite");
        
        // Platforms narrow as the score rises. Up to 100 the width is 2.70–4.09, from 101 to 300
        // it is 1.20–2.84, and above 300 it is 0.50–1.99.
        if(score > 300)
        {
            randomWidth = Random.Range(50, 200)/ 100f;
        }
        else if(score > 100)
        {
            randomWidth = Random.Range(120, 285)/ 100f;
        }            
        else
        {
            randomWidth = Random.Range(270, 410)/ 100f;
        }
        
        // The collider spans the random width plus 1.2 for the two border sprites; width 3 gives
        // 4.2.
        lastPlatform.GetComponent<BoxCollider>().size = new Vector3(randomWidth + 1.2f, lastPlatform.GetComponent<BoxCollider>().size.y, lastPlatform.GetComponent<BoxCollider>().size.z);
        // The border sprites sit at plus and minus half the width around the platform's origin.
        borderL.localPosition = new Vector3((randomWidth / 2) * -1, borderL.localPosition.y, borderL.localPosition.z);
        border.localPosition = new Vector3((randomWidth / 2), border.localPosition.y, border.localPosition.z);
        // For width 3 the center sprite's x scale is 600, its x position is 600 / 300 = 2, and the
        // detail sprite's x is (2 - 1) / 2 = 0.5.
        center.GetComponent<tk2dSprite>().scale = new Vector3(200 * randomWidth, center.GetComponent<tk2dSprite>().scale.y, center.GetComponent<tk2dSprite>().scale.z);
        center.localPosition = new Vector3((200 * randomWidth) / 300, center.localPosition.y, center.localPosition.z);
        detail.localPosition = new Vector3(((200 * randomWidth) / 300 - 1) / 2, detail.localPosition.y, detail.localPosition.z);
        
        float scoreMultiplier = 1f;
        // score / 100 is integer division, so 250 gives a multiplier of 2; below 100 it stays 1.
        if ((score / 100) >= 1)
        {
            scoreMultiplier = score / 100;
        }
        

        // x is -2.6 to 2.4 in steps of 0.2. The drop below the spawn point is 0, 1 or 2 units
        // divided by the multiplier, so at score 250 platforms sit 0, 0.5 or 1 unit below it.
        lastPlatform.transform.position = new Vector3(Random.Range(-13, 13) * 0.2f, spawnPosition.position.y - (Random.Range(0, 3) / scoreMultiplier), 1);
               
        moving = lastPlatform.GetComponent<MovingPlatform>();
       
        // A coin appears 20% of the time. Its position is drawn separately from the platform's,
        // using the same ranges, at z 0.
        if (Random.Range(0, 100) < 20)
        {
            Instantiate(coinsPrefab, new Vector3(Random.Range(-13, 13) * 0.2f, spawnPosition.position.y - (Random.Range(0, 3) / scoreMultiplier), 0), coinsPrefab.transform.rotation);
        }
        if (lastPlatformType == PlatformTypes.MOVING)
        {
            moving.enabled = true;
            // The integer Range gives 2 or 3 seconds per direction, and speed runs from 0.50 to
            // 0.99.
            moving.movetime = Random.Range(2, 4);
            moving.moveSpeed = Random.Range(50, 100) / 100f;
        }
        else
        {
            moving.enabled = false;
        }
        // Jump reads this flag to decide whether the platform disappears after a bounce.
        if(lastPlatformType == PlatformTypes.BREAKEABLE) { lastPlatform.GetComponent<Game1_Platform>().isBreakeable = true; }
        else { lastPlatform.GetComponent<Game1_Platform>().isBreakeable = false; }

    }
}
