/*
 * Runs the basket-throw mini-game on a single ball. Update turns a mouse or touch drag into a
 * throw vector, Track draws the predicted arc, and a release launches the ball with a force
 * proportional to the drag. Collision and detector callbacks set the shared flags notClearGoal,
 * ground, reg1 and reg2, and RegGoal calls CheckGoal to award coins, gems or two-player points.
 * SaveDrop stores every throw as a compact string that TrowBall can replay. A shot ends by
 * timeout, by resting on the ground or by Fire2; then NewShot, SetupShot and Reset prepare the
 * next one, or FinishExternal hands control to an outside controller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Kangaball : MonoBehaviour
{
    /// <summary>
    /// Static handle to the instance that last ran Awake; KangaballBall reports its collisions
    /// through it.
    /// </summary>
    public static Kangaball _K;
    public bool externalManage = false;
    public enum Mode { SINGLE, TWO }
    public Mode currentMode = Mode.SINGLE;
    public enum PlayMode { RECORD, PLAY }
    public PlayMode playMode = PlayMode.RECORD;
    public Transform ball;
    /// <summary>
    /// World point where the drag began; Vector3.zero means no drag is in progress, and both the
    /// release and the cancel code test for that.
    /// </summary>
    public Vector3 startClick; //точка из которой начинается бросок                  
    Vector3 objStart; //позиция препядствия
    /// <summary>
    /// Number of ordinary trajectory dots; Track also places the eyePoints extra dots after them.
    /// </summary>
    public int pointCount = 10;       //кол-во точек    
    float powerThrow = 10f;     //сила броска
    Vector3 cursorPos;
    RaycastHit hit;
    Ray hitRay;
    float timer = 0;
    bool start = false;
    /// <summary>
    /// Seconds of flight between consecutive dots: dot i is drawn at time i*0.075, so ten dots
    /// cover 0 to 0.675 s of the arc.
    /// </summary>
    float timeMult = 0.075f; //множитель времени   
    public GameObject pointPrefab;
    public GameObject point2Prefab;
    public List<Transform> pointsList;
    /// <summary>
    /// Current drag vector, start point minus current pointer point; Track draws from it every
    /// frame while no shot is in flight, and it is zeroed after each launch.
    /// </summary>
    public Vector3 trowV = Vector3.zero;
    public int goals = 0;
    /// <summary>
    /// Set by any ball collision during the shot; a basket counts as clean only while this stays
    /// false.
    /// </summary>
    public bool notClearGoal = false;
    /// <summary>
    /// Which basket detectors the ball has passed this shot, in the order RegGoal requires: 1, then
    /// 2.
    /// </summary>
    bool reg1 = false;
    bool reg2 = false;
    public List<BasketCircle> basketsDetectors;
    /// <summary>
    /// Area where new balls appear; Init replaces this default with one derived from the basket
    /// position.
    /// </summary>
    public Rect spawnRect = new Rect(.15f, 0.3f, 5, 1.6f);
    /// <summary>
    /// Set when the detectors fire out of order or when a replayed shot is known to miss; it blocks
    /// CheckGoal until Reset.
    /// </summary>
    bool fail = false;
    public bool ground = false;
    /// <summary>
    /// True once a basket has been scored this shot; SaveDrop stores it and TrowBall waits on it.
    /// </summary>
    public bool goaled = false;
    public GameObject goalSound;

    public List<string> players = new List<string>() { "player1", "player2" };

    /// <summary>
    /// Baskets in a row; it survives Reset only when the shot just finished scored (see
    /// lastAttempt).
    /// </summary>
    private int comboCount = 0;
    private bool lastAttempt = false;

    /// <summary>
    /// Extra dots drawn past the ordinary ones, chosen from GameManager's eye level in single mode.
    /// </summary>
    private int eyePoints = 0;

    /// <summary>
    /// Serialized shots in throw order, built by SerilizationShot; in PLAY mode NewShot replays the
    /// last entry.
    /// </summary>
    public List<string> savedBalls = new List<string>();

    /// <summary>
    /// Index into players; SwitchPlayers derives playMode from its parity.
    /// </summary>
    public int currentPlayerID = 0;

    /// <summary>
    /// Raised by FinishExternal once a shot is finished under external management; this class only
    /// writes it.
    /// </summary>
    public bool externalReady = false;
    public bool externalShot = false;

    public Material[] ballsMats;

    public int playerScore, friendScore = 0;

    public float tScale;
    

    void Awake()
    {
        _K = this;
        // The component stays disabled, so Update does nothing until Init or ExternalNewShot
        // enables it.
        enabled = false;
        if(KangaballChallenge._KC != null)
        {
            if (KangaballChallenge._KC.callState == KangaballChallenge.CallState.STARTING_GAME)
            {
                // When a challenge controller is starting a game, shot flow is handed over: shots
                // then end in FinishExternal instead of NewShot.
                externalManage = true;
            }
        }        
        Time.timeScale = 1f;
    }

	// Use this for initialization
	void Start () {
                
    }

    //******************************
    float groundTimer = 0;
    /// <summary>
    /// Points for the current shot's basket, set by CheckGoal and stored by SaveDrop; 0 when
    /// nothing scored.
    /// </summary>
    int points = 0;
    /// <summary>
    /// Guards NewShot against overlapping runs, because Update can start it on several frames
    /// before Reset clears the conditions that trigger it.
    /// </summary>
    bool newShot = false;
    //******************************
    public void Init(Vector3 basketPos)
    {        
        // Dots are created on every Init and appended to pointsList; Track uses only the first
        // pointCount+eyePoints of them.
        CreatePoints();
        PointsRender(false);                
        timer = 0f;        
        start = false;
        fail = false;
        ground = false;
        comboCount = 0;
        lastAttempt = false;

        // The spawn area starts 2.5 units right of the basket, ends 2.5 units inside the screen's
        // right edge at depth 31, and spans 1 to 6 units above the basket. For example, a basket
        // at (0,3) with the right edge at x=10 gives x from 2.5 to 7.5 and y from 4 to 9.
        float a = basketPos.x + 2.5f;
        float b = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0f, 31f)).x-2.5f;
        spawnRect = new Rect(new Vector2(a, basketPos.y + 1f), new Vector2(b - a, 5f));
        // Under external management no ball is spawned here and the component stays disabled; the
        // challenge gets the turn, and ExternalNewShot later places the ball and enables Update.
        if (externalManage)
        {
            testDrop = string.Empty;
            KangaballChallenge._KC.callState = KangaballChallenge.CallState.TURN_PLAYER;
            return;
        }
        FlareText._FT.ShowMessage(LocM2._LC2.GetLocText("kangoball!", LocType.MESSAGES), 2f);
        Debug.Log("Init()");        
        StartCoroutine(NewShot());
        if (KangoballRecordDetector._KRD)
        {
            KangoballRecordDetector._KRD.Init();
        }
        enabled = true;
    }



    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.T))
        {
            Time.timeScale = 1f;
        }
        // Aiming happens only between shots; Track keeps the dots positioned even while they are
        // hidden.
        if (!start)
        {
            Track(trowV);

            if (playMode == PlayMode.RECORD)
            {
                hitRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The raycast checks only layer 14, so the pointer must be over that layer for
                // aiming to work.
                if (Physics.Raycast(hitRay, out hit, float.PositiveInfinity, 1 << 14))
                {
                    // Pointer jitter under 0.01 units is ignored so trowV and the arc stay steady.
                    if (Vector3.Distance(oldHitPoint, hit.point) > 0.01f)
                    {
                        trowV = startClick - hit.point;

                        oldHitPoint = hit.point;
                    }
                }
                else
                {
                    // Moving off the aim layer cancels the drag and hides the arc.
                    if (startClick != Vector3.zero)
                    {
                        startClick = Vector3.zero;
                        PointsRender(false);
                    }
                }

                // Presses over GUI elements do not start a drag.
                if (!ClickEvent.IsGUIPress())
                {
                    if (Input.GetButtonDown("Fire1") || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                    {
                        {
                            // hit still holds the last successful raycast, so the drag starts from
                            // the last aim-layer point under the pointer.
                            startClick = hit.point;
                            PointsRender(true);
                        }
                    }
                }

                if (Input.GetButtonUp("Fire1") || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
                {
                    // A release throws only if a drag started and was not cancelled.
                    if (startClick != Vector3.zero)
                    {
                        trowV = startClick - hit.point;
                        // Drags of 0.5 units or less count as a cancel. The force is 135 per unit
                        // of drag: a drag of (-2,1,0) pushes with (-270,135,0), plus a fixed spin
                        // about -z.
                        if (trowV != Vector3.zero && trowV.magnitude > 0.5f)
                        {
                            ball.GetComponent<Rigidbody>().isKinematic = false;
                            ball.GetComponent<Rigidbody>().AddForce(trowV * 135f);
                            ball.GetComponent<Rigidbody>().AddTorque(-Vector3.forward * 100f);

                            // In single-player mode each throw uses up one session ball and
                            // refreshes the ball display.
                            if (currentMode == Mode.SINGLE)
                            {
                                GameManager._GM.IncTempStat(SessionStats.THROW_BALLS);
                                GameManager._GM.AddTempStats(SessionStats.KANGOBALL_BALLS, -1);
                                GameManager._GM.UpdateSessionBalls(GameManager._GM.GetTempStats(SessionStats.KANGOBALL_BALLS));
                            }

                            start = true;
                            PointsRender(false);
                            // SaveDrop captures this throw and waits for stopRecord, while TrackRb
                            // starts recording the flight for it to collect.
                            StartCoroutine(SaveDrop(trowV));

                            trowV = Vector3.zero;
                            ball.GetComponent<TrackRb>().StartRecord(0.1f);
                        }
                        else
                        {
                            PointsRender(false);
                            startClick = Vector3.zero;
                        }
                    }
                }
            }

        }

        // A ball resting on the ground ends the shot after 2 s. The check runs every frame, and
        // NewShot's guard keeps the shot from being restarted twice.
        if (ground)
        {
            groundTimer += Time.deltaTime;
            if (groundTimer > 2f)
            {
                if (!externalManage)
                {
                    StartCoroutine(NewShot());
                }
                else
                {
                    StartCoroutine(FinishExternal());
                }
            }            
        }

        // A shot also ends after 5 s in flight, or earlier when Fire2 is released after the ball
        // has touched something.
        if (start)
        {
            timer += Time.deltaTime;            
            if (Input.GetButtonUp("Fire2") && notClearGoal)
            {
                Debug.Log("if start");
                if (!externalManage)
                {
                    StartCoroutine(NewShot());
                }
                else
                {
                    StartCoroutine(FinishExternal());
                }
            }
            if (timer > 5f)
            {
                if (!externalManage)
                {
                    StartCoroutine(NewShot());                    
                }
                else
                {
                    StartCoroutine(FinishExternal());
                }
            }
        }
    }

    void CreatePoints()
    {
        // Eye levels 1, 2 and 3 give 1, 3 and 5 extra dots; any other level keeps the previous
        // eyePoints, which starts at 0.
        if(currentMode == Mode.SINGLE)
        {
            switch (GameManager._GM.eye)
            {
                case 1:
                    eyePoints = 1;
                    break;
                case 2:
                    eyePoints = 3;
                    break;
                case 3:
                    eyePoints = 5;
                    break;
                default:
                    break;
            }
        }
        
        for (int i = 0; i < pointCount; i++)//создание точек
        {
            GameObject p = Instantiate(pointPrefab, Vector3.zero, Quaternion.Euler(90f,0f,0f));
            pointsList.Add(p.transform);
            p.transform.localScale = Vector3.one*0.003f;
        }
        // Extra dots come from point2Prefab and are appended after the ordinary ones, so they mark
        // the far end of the arc.
        for (int i = 0; i < eyePoints; i++)
        {
            GameObject p = Instantiate(point2Prefab, Vector3.zero, Quaternion.Euler(90f, 0f, 0f));
            p.transform.localScale = Vector3.one * 0.003f;
            pointsList.Add(p.transform);
        }
    }

    void PointsRender(bool turn) //вкл.выкл отображения точек 
    {
        foreach (Transform item in pointsList)
        {
            item.GetComponent<MeshRenderer>().enabled = turn;
        }
    }

    void Track(Vector3 aimDirection)
    {
        // The preview launch speed is four times the drag length; a drag of length 2 gives speed
        // 8.
        powerThrow = trowV.magnitude * 4f; //меняем сколу броска в соответствии с расстоянием от объекта до точки клика
        objStart = ball.position;//позиция препятствия (объекта)        
        float fVelocity = powerThrow; //инициализируем силу броска               
        // Converting to Vector2 drops z, so the arc is computed in the x-y plane and drawn at z =
        // -5.
        Vector2 vVelocity = aimDirection.normalized * fVelocity; // составляем вектор скорости
        float absG = Mathf.Abs(Physics.gravity.y); // ускорение свободного падения                               
        // Each dot uses the projectile formula at t = i*timeMult: x = x0 + vx*t and y = y0 + vy*t
        // - g*t*t/2. At speed 8 straight up with g = 9.81, dot 4 (t = 0.3) sits 2.4 - 0.44 = 1.96
        // above the ball.
        for (int i = 0; i < pointCount+eyePoints; i++) //позиции точек в соответствии с траекторией мяча
        {
            Vector3 vPos = new Vector3(objStart.x + vVelocity.x * (i * timeMult),
                                   objStart.y + vVelocity.y * (i * timeMult) - (absG * (i * timeMult * (i * timeMult)) / 2),
                                       -5f); // вычисляем новую позицию
            pointsList[i].transform.position = vPos;
        }       
    }

    
    void CheckGoal()
    {
        // Once the detectors have fired out of order, no basket is scored for the rest of the
        // shot.
        if (fail)
        {
            return;
        }
        // points is reset first, so a shot that fails or is incomplete is saved with 0.
        points = 0;
        if (reg1 && reg2)
        {                        
            goals++;
            lastAttempt = true;
            comboCount++;
            goaled = true;
            // Single-mode combo stat: the second basket in a row sets it to 2, and later baskets
            // raise it only while comboCount is above the stored value.
            if(currentMode == Mode.SINGLE)
            {                
                if(comboCount == 2)
                {
                    GameManager._GM.IncTempStat(SessionStats.STARTED_COMBO);
                    GameManager._GM.SetTempStats(SessionStats.KANGOBALL_COMBO, 2);
                }                
                if (comboCount > 1 && comboCount > GameManager._GM.GetTempStats(SessionStats.KANGOBALL_COMBO))
                {
                    GameManager._GM.IncTempStat(SessionStats.KANGOBALL_COMBO);
                }
                GameManager._GM.IncTempStat(SessionStats.SIMPLE_GOALS);
            }
            string msg = string.Empty;
            int coins = 100;
            int gems = 0;
            points = 2;            
            Debug.Log("CHECK>>>"+notClearGoal);
            // A clean basket, with no collision this shot, gives 100 coins, 2 points and 1 gem.
            // From the second basket in a row, coins and points are multiplied by comboCount, so a
            // third clean basket in a row gives 300 coins and 6 points.
            if (!notClearGoal)//чистый гол
            {
                Debug.Log("Clear goal!");
                if (comboCount > 1)
                {
                    if(GameManager._GM!=null)
                    {
                        // The message shows GameManager's combo stat when a GameManager exists,
                        // otherwise the local comboCount.
                        msg = LocM2._LC2.GetLocText("comboX", LocType.MESSAGES) + GameManager._GM.GetTempStats(SessionStats.KANGOBALL_COMBO) + " + " +
                        		LocM2._LC2.GetLocText("clear!", LocType.MESSAGES);
                    }
                    else
                    {
                        msg = LocM2._LC2.GetLocText("comboX", LocType.MESSAGES) + comboCount+ " + " +
                        		LocM2._LC2.GetLocText("clear!", LocType.MESSAGES);
                    }
                    
                    coins = coins * comboCount;
                    points = points * comboCount;
                }
                else
                {
                    msg = LocM2._LC2.GetLocText("clear!", LocType.MESSAGES);
                    points = 2;
                }

                FlareText._FT.ShowMessage(msg, 1f, 0.7f, Color.white);
                if (currentMode == Mode.SINGLE)
                {
                    GameManager._GM.IncTempStat(SessionStats.CLEAR_GOALS);
                }
                gems = 1;
                SoundList._SL.PlaySound(12);
            }
            else //просто гол - не чистый
            {
                // An ordinary basket gives 50 coins and 1 point, multiplied by comboCount only
                // while the ball has not touched the ground. With combo 3 in the air it gives 150
                // coins and 3 points; after a ground touch it still gives 50 and 1.
                coins = 50;
                points = 1;
                if (comboCount > 1)
                {
                    if (!ground)
                    {
                        if(GameManager._GM!=null)
                        {
                            msg = LocM2._LC2.GetLocText("comboX", LocType.MESSAGES) + GameManager._GM.GetTempStats(SessionStats.KANGOBALL_COMBO);
                        }
                        else
                        {
                            msg = LocM2._LC2.GetLocText("comboX", LocType.MESSAGES) + comboCount;
                        }
                        
                        coins = coins * comboCount;
                        points = points * comboCount;
                    }
                    else
                    {
                        if(GameManager._GM!=null)
                        {
                            msg = LocM2._LC2.GetLocText("comboX", LocType.MESSAGES) + GameManager._GM.GetTempStats(SessionStats.KANGOBALL_COMBO);
                        }
                        else
                        {
                            msg = LocM2._LC2.GetLocText("comboX", LocType.MESSAGES) + comboCount;
                        }
                    }
                }
                else
                {
                    if (!ground)
                    {
                        msg = LocM2._LC2.GetLocText("basket", LocType.MESSAGES);
                    }
                    else
                    {
                        msg = LocM2._LC2.GetLocText("almostClear", LocType.MESSAGES);
                    }
                }
                FlareText._FT.ShowMessage(msg, 1f, 0.7f, Color.white);
                SoundList._SL.CreateSound(3, ball.position, 2f, 1f);
            }
            // Single mode pays coins and gems into both the mini-game totals and the session
            // totals; two-player mode only adds points to the scoreboard.
            if (currentMode == Mode.SINGLE)
            {
                FlareText._FT.ShowMessage(coins + " " + LocM2._LC2.GetLocText("coins", LocType.MESSAGES), 1f, 0.6f, Color.yellow);
                if (coins > 0)
                {
                    SoundList._SL.PlaySound(1);
                }

                GameManager._GM.AddTempStats(SessionStats.KANGOBALL_COINS, coins);
                GameManager._GM.AddTempStats(SessionStats.KANGOBALL_GEMS, gems);
                GameManager._GM.AddTempStats(SessionStats.SESSION_COINS, coins);
                GameManager._GM.AddTempStats(SessionStats.SESSION_GEMS, gems);
                GameManager._GM.UpdateSessionCoins(GameManager._GM.GetTempStats(SessionStats.KANGOBALL_COINS));
                GameManager._GM.UpdateSessionGems(GameManager._GM.GetTempStats(SessionStats.KANGOBALL_GEMS));
            }
            else
            {
                AddScore(points);
            }
        }
    }

    public void RegGoal(int order)
    {
        // Detector 1 must fire before detector 2. Reaching 2 first sets fail; reaching 2 after 1
        // scores and sets stopRecord, so SaveDrop stores the shot with its goal. Repeat calls for
        // a detector that already fired do nothing.
        if(order == 1 && !reg1)
        {
            if (!reg2)
            {
                reg1 = true;
            }
            else
            {
                fail = true;
            }
        }
        if (order == 2 && !reg2)
        {
            if (!reg1)
            {
                fail = true;
            }
            else
            {
                reg2 = true;                
                CheckGoal();
                stopRecord = true;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Camera cam = Camera.main;
        // Editor aid that marks the top-right corner of the viewport at depth -5 from the camera.
        Vector3 pos = cam.ViewportToWorldPoint(new Vector3(1f, 1f, -5));

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(pos, 0.1f);
    }

    IEnumerator NewShot()
    {
        if (newShot)
        {
            yield break;
        }
        newShot = true;
        // This stops any pending SaveDrop, and the frame yielded next gives it a chance to store
        // goaled and points before Reset clears them.
        stopRecord = true;
        yield return null;
        SetupShot();
        Vector3 spawnPos = new Vector3(Random.Range(spawnRect.xMin, spawnRect.xMax), 
            Random.Range(spawnRect.yMin, spawnRect.yMax), -5f);
        // In single mode, a ball spawned more than 2 units from the rect's left edge is re-rolled
        // into the leftmost 2-unit strip when GetLucky returns true. For a rect from 2.5 to 7.5, a
        // roll of 6 may become a value between 2.5 and 4.5.
        if((spawnPos.x - spawnRect.xMin) > 2f)
        {
            if(currentMode == Mode.SINGLE)
            {
                if (GameManager._GM.GetLucky())
                {
                    spawnPos = new Vector3(Random.Range(spawnRect.xMin, spawnRect.xMin + 2f),
                   Random.Range(spawnRect.yMin, spawnRect.yMax), -5f);
                }
            }                       
        }
        SpawnBall(spawnPos);
        // In PLAY mode the last saved shot is replayed; TrowBall moves the ball to the recorded
        // position, replacing the random spawn.
        if (playMode == PlayMode.PLAY)
        {
            SavedBall s = LoadDrop(savedBalls[savedBalls.Count-1]);            
            currentExternalSB = s;
            StartCoroutine(TrowBall(s, true));
        }
        newShot = false;
    }

    void SpawnBall(Vector3 pos)
    {
        // Positions are rounded to two decimals, the same precision the shot strings keep.
        ball.transform.position = RoundVector(pos);
        ball.transform.rotation = Quaternion.identity;
    }

    public void NotClear()
    {
        if (notClearGoal)
        {
            return;
        }
        notClearGoal = true;
        Debug.Log("NOT CLEAR GOAL");
    }


    public void Ground()
    {
        if (ground)
        {
            return;
        }
        Debug.Log("BALL ON THE GROUND");
        ground = true;
    }

    void SetupShot()
    {
        if(currentMode == Mode.SINGLE)
        {
            // With no balls left in single mode the game ends: Update is disabled, Exit settles
            // the rewards, and Reset is skipped.
            if(GameManager._GM.GetTempStats(SessionStats.KANGOBALL_BALLS)==0)
            {
                enabled = false;
                StartCoroutine(Exit(1));
                return;
            }            
        }


        if (currentMode == Mode.TWO)
        {
            // From the second shot on, turns alternate, and the record detector is active only
            // while a shot is being recorded.
            if (savedBalls.Count>0)
            {
                SwitchPlayers();
                if (playMode == PlayMode.RECORD)
                {
                    KangoballRecordDetector._KRD.Init();
                }
                if (playMode == PlayMode.PLAY)
                {
                    KangoballRecordDetector._KRD.Off();
                }
            }            
        }
        Reset();
    }

    void Reset()
    {
        // The record detector is re-armed for every shot, so a replay turn in two-player mode gets
        // it switched on again here after SetupShot turned it off.
        if (KangoballRecordDetector._KRD)
        {
            KangoballRecordDetector._KRD.Init();
        }
      
        notClearGoal = false;
        reg1 = false;
        reg2 = false; 
        // Kinematic keeps the ball fixed in place until a throw releases it.
        ball.GetComponent<Rigidbody>().isKinematic = true;        
        ball.rotation = Quaternion.Euler(new Vector3(0, -104f, 0));

        ball.GetComponent<TrackRb>().Stop();
        startClick = Vector3.zero;
        timer = 0f;        
        groundTimer = 0f;
        start = false;
        fail = false;
        ground = false;
        goaled = false;

        // The combo survives only if the shot just finished scored; lastAttempt is then cleared,
        // so the next shot must score to keep it going.
        if (!lastAttempt)
        {
            comboCount = 0;
        }        
        lastAttempt = false;        
        points = 0;
    }

    IEnumerator Exit(int i)
    {
        // The prize is read before the session counters are zeroed below.
        int prizeCoins = GameManager._GM.GetTempStats(SessionStats.KANGOBALL_COINS);
        StatsManager._ST.IncStat(StatsNames.TOTAL_KANGOBALL_START);
        // Mini-game coins, remaining balls and gems move into the permanent stats, and the session
        // counters are then zeroed.
        StatsManager._ST.AddCoins(GameManager._GM.GetTempStats(SessionStats.KANGOBALL_COINS), StatsManager.TypeCollect.KANGOBALL);
        StatsManager._ST.AddBalls(GameManager._GM.GetTempStats(SessionStats.KANGOBALL_BALLS), StatsManager.TypeCollect.KANGOBALL);
        StatsManager._ST.AddGems(GameManager._GM.GetTempStats(SessionStats.KANGOBALL_GEMS), StatsManager.TypeCollect.KANGOBALL);
        GameManager._GM.SetTempStats(SessionStats.KANGOBALL_COINS, 0);
        GameManager._GM.SetTempStats(SessionStats.KANGOBALL_BALLS, 0);
        GameManager._GM.SetTempStats(SessionStats.KANGOBALL_GEMS, 0);
        GameManager._GM.ResetTempStatsInTasks();
        GameManager._GM.SetAllSessionsBest();
        GameManager._GM.SetAllSessionsTotal();
        // The prize message and the 2.5 s pause happen only when coins were won; results start
        // either way.
        if (prizeCoins > 0)
        {
            FlareText._FT.Clear();
            SoundList._SL.PlaySound(1);
            if (currentMode == Mode.SINGLE)
            {
                FlareText._FT.ShowMessage(LocM2._LC2.GetLocText("yourPrize", LocType.MESSAGES), 2.5f);
                FlareText._FT.ShowMessage(prizeCoins + " " + 
                                          LocM2._LC2.GetLocText("coins", LocType.MESSAGES),
                                          2.5f,
                                          0.7f,
                                          Color.yellow);
            }

            yield return new WaitForSeconds(2.5f);
        }
        GameManager._GM.StartResults();        
    }

    void SwitchPlayers()
    {
        currentPlayerID++;
        if(currentPlayerID >= players.Count)
        {
            currentPlayerID = 0;
        }
        // Even player IDs record their own throws and odd IDs replay; with two players the turns
        // go RECORD, PLAY, RECORD and so on.
        playMode = (currentPlayerID % 2) == 0 ? PlayMode.RECORD : PlayMode.PLAY;
    }

    /// <summary>
    /// One shot as kept in savedBalls: the start click, the ball's start position, the throw
    /// vector, the recorded flight states, and whether it scored and for how many points.
    /// </summary>
    [System.Serializable]
    public class SavedBall
    {
        public Vector3 initClickPos;
        public Vector3 position;
        public Vector3 trowV;
        public List<RbState> rbStates = new List<RbState>();
        public bool goal = false;
        public int points = 0;
    }
    /// <summary>
    /// Ends SaveDrop's wait; it is set by RegGoal on a basket, by RecordDetectorExit, by NewShot
    /// and by FinishExternal.
    /// </summary>
    public bool stopRecord = false;
    /// <summary>
    /// Whether the ball left the record detector during this shot; if not, SaveDrop drops the
    /// flight states.
    /// </summary>
    bool detectorTouched = false;
    /// <summary>
    /// The shot being replayed, by NewShot or ExternalNewShot; AddScore reads its recorded points.
    /// </summary>
    SavedBall currentExternalSB;
    IEnumerator SaveDrop(Vector3 troV)//coro
    {
        stopRecord = false;
        externalShot = true;
        detectorTouched = false;

        // The ball is snapped to the two-decimal grid, so the stored start position matches where
        // the ball actually starts.
        ball.position = RoundVector(ball.position);

        SavedBall b = new SavedBall();
        b.initClickPos = RoundVector(startClick);
        b.position = ball.position;
        b.trowV = RoundVector(troV);

        // Waits frame by frame; the shot is stored only after stopRecord is set.
        while (!stopRecord)
        {
            yield return null;
        }
        
        b.rbStates = ball.GetComponent<TrackRb>().Stop();

        // Without a detector exit the flight states are discarded, and a replay then relies only
        // on the force and physics.
        if (!detectorTouched)
        {
            b.rbStates = new List<RbState>();
        }

        b.goal = goaled;
        b.points = points;

        savedBalls.Add(SerilizationShot(b));

        // Every fifth shot, the whole list is logged as one string.
        if(savedBalls.Count%5 == 0)
        {
            string bb = string.Empty;
            foreach (string item in savedBalls)
            {
                bb += item;
            }
            Debug.Log(bb);
        }
    }

    private SavedBall LoadDrop(string s)
    {        
        return DeserializationShot(s);
    }

    IEnumerator TrowBall(SavedBall b, bool showTrajectory)//coro
    {        
        // Replays a saved shot: the ball goes to its recorded start, the arc can grow out to the
        // recorded throw, and then the same force and spin as a live throw are applied.
        ball.position = b.position;
        if (showTrajectory)
        {
            Vector3 _troV = b.trowV;
            trowV = Vector3.zero;

            yield return null;            

            PointsRender(true);

            float tTime = 0.8f;//время анимации увеличения траектории
            float tt = 0;
            // Over 0.8 s, tt runs from 0 to 1 and trowV is scaled by the eased value; Update's
            // Track draws the arc from it because start is still false.
            while (tt <= 1)
            {
                float tTrW = EasingFunction.EaseInOutBack(0, 1, tt);
                trowV = _troV* tTrW;
                yield return null;
                tt += Time.deltaTime / tTime;
            }
        }        

        // This wait runs in real time, so Time.timeScale does not stretch it.
        yield return new WaitForSecondsRealtime(0.2f);

        Rigidbody bRb = ball.GetComponent<Rigidbody>();
        bRb.isKinematic = false;
        bRb.AddForce(b.trowV * 135f);
        bRb.AddTorque(-Vector3.forward * 100f);

        start = true;
        PointsRender(false);
        trowV = Vector3.zero;

        float ballLimitX = 1.45f;

        if (playMode == PlayMode.PLAY)
        {
            ball.GetComponent<TrackRb>().StartPlay(b.rbStates);

            // For a recorded basket the ball is held at x = 1.45. Once it reaches that line, any
            // drift to the right is pushed back each frame and its horizontal velocity removed,
            // until goaled is set or Reset ends the shot.
            if (b.goal)
            {
                Debug.Log("BALL IS GOALED!");
                while (ball.position.x > ballLimitX && start)
                {
                    yield return null;
                }

                while (!goaled && start)
                {
                    yield return null;
                    if (start && bRb.position.x > ballLimitX)
                    {
                        bRb.MovePosition(new Vector3(ballLimitX, bRb.position.y, bRb.position.z));
                        bRb.velocity = new Vector3(0, bRb.velocity.y, 0);
                    }
                }                
            }
            else
            {
                // A recorded miss sets fail, so CheckGoal awards nothing even if the replay
                // physics lands a basket.
                fail = true;
            }
        }

        yield return null;
    }



    Vector3 RoundVector(Vector3 v)
    {
        v.x = MyRound(v.x);
        v.y = MyRound(v.y);
        v.z = MyRound(v.z);
        return v;
    }

    float MyRound(float a)
    {
        // Rounds to two decimals: 1.236 becomes 123.6, then 124, then 1.24. Mathf.Round sends
        // exact halves to the even integer.
        return Mathf.Round(a * 100f)*0.01f;
    }

    string SerilizationShot(SavedBall b)
    {        
        // The string is laid out as g, goal flag, g, points, g, then three v-prefixed x,y pairs
        // for the click, the start and the throw, then s, then one group of p x,y a x,y t tick per
        // flight state; z is not stored. A clean 2-point shot with no states gives
        // g1g2gv1.5,2,v3,4.25,v-1.2,0.8s.
        string r = b.goal?"g1g":"g0g";
        r += b.points + "g";
        r += "v";
        r += b.initClickPos.x.ToString(CultureInfo.InvariantCulture) + ",";
        r += b.initClickPos.y.ToString(CultureInfo.InvariantCulture) + ",";
        r += "v";
        r += b.position.x.ToString(CultureInfo.InvariantCulture) + ",";
        r += b.position.y.ToString(CultureInfo.InvariantCulture) + ",";
        r += "v";
        r += b.trowV.x.ToString(CultureInfo.InvariantCulture) + ",";
        r += b.trowV.y.ToString(CultureInfo.InvariantCulture);
        r += "s";
        for (int i = 0; i < b.rbStates.Count; i++)
        {
            r += "p";
            r += MyRound(b.rbStates[i].pos.x).ToString(CultureInfo.InvariantCulture) + ",";
            r += MyRound(b.rbStates[i].pos.y).ToString(CultureInfo.InvariantCulture);
            r += "a";
            r += MyRound(b.rbStates[i].vel.x).ToString(CultureInfo.InvariantCulture) + ",";
            r += MyRound(b.rbStates[i].vel.y).ToString(CultureInfo.InvariantCulture);
            r += "t";
            r += b.rbStates[i].tick;
        }
        return r;
    }

    SavedBall DeserializationShot(string s)
    {
        SavedBall b = new SavedBall();
        // Splitting on g gives the goal flag, the points, and a last piece that holds the vectors
        // and states.
        string[] srgs = s.Split(new string[] { "g" }, System.StringSplitOptions.RemoveEmptyEntries);
        // Splitting that last piece on s separates the three vectors from the state groups.
        string[] bdg = srgs[srgs.Length-1].Split(new string[] { "s" }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] bdataArgs = bdg[0].Split(new string[] { "v" }, System.StringSplitOptions.RemoveEmptyEntries);
        
        b.goal = srgs[0] == "1" ? true : false;
        b.points = int.Parse(srgs[1]);
        b.initClickPos = GetVectorFromS(bdataArgs[0]);
        // Since z is not stored, it is restored from fixed values: -5.5 for the click, -5 for the
        // ball and 0 for the throw.
        b.initClickPos.z = -5.5f;
        b.position = GetVectorFromS(bdataArgs[1]);
        b.position.z = -5f;
        b.trowV = GetVectorFromS(bdataArgs[2]);
        b.trowV.z = 0;
        // A shot without states has nothing after s, so it returns with an empty list before
        // bdg[1] is read.
        if (!s.Contains("p"))
        {
            b.rbStates = new List<RbState>();
            return b;
        }
        string[] rbd = bdg[1].Split(new string[] { "p" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < rbd.Length; i++)
        {
            b.rbStates.Add(GetRbStateFromString(rbd[i]));
        }
        return b;
    }

    RbState GetRbStateFromString(string s)
    {
        RbState rss = new RbState();
        // The group 1.2,3.4a0.5,-0.1t7 yields position (1.2,3.4), velocity (0.5,-0.1) and tick 7.
        string[] args = s.Split(new string[] { "p", "a", "t" }, System.StringSplitOptions.RemoveEmptyEntries);
        rss.pos = GetVectorFromS(args[0]);
        rss.vel = GetVectorFromS(args[1]);
        rss.tick = int.Parse(args[2]);
        return rss;
    }

    Vector3 GetVectorFromS(string s)
    {
        Vector3 v = new Vector3();
        // Empty entries are removed, so the trailing comma of a v group does no harm; z stays 0.
        string[] strVs = s.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        v.x = float.Parse(strVs[0], CultureInfo.InvariantCulture);
        v.y = float.Parse(strVs[1], CultureInfo.InvariantCulture);
        return v;
    }

    Vector3 oldHitPoint = Vector3.zero;
    public void RecordDetectorEnter()
    {
    }

    public void RecordDetectorExit()
    {
        // Leaving the record detector ends recording and marks the flight states as worth keeping.
        stopRecord = true;
        detectorTouched = true;
    }

    public string testDrop = string.Empty;

    public void ExternalNewShot(Vector3 ballPos, PlayMode pmode, string recordBall)
    {
        // Update stays disabled while the shot is prepared and is re-enabled at the end.
        externalReady = false;
        externalShot = false;        
        enabled = false;
        Reset();
        ballPos.z = -5f;
        SpawnBall(ballPos);               
        // Switching between RECORD and PLAY resets the combo; consecutive shots in the same mode
        // keep it.
        if(playMode != pmode)
        {
            comboCount = 0;
        }
        playMode = pmode;
        if (playMode == PlayMode.PLAY)
        {
            SavedBall s = LoadDrop(recordBall);
            // Kept for AddScore, which credits the friend with the points recorded in this shot.
            currentExternalSB = s;
            StartCoroutine(TrowBall(s, true));
            // Material 1 marks a replayed ball and material 0 the player's own.
            ball.GetComponent<Renderer>().material = ballsMats[1];
        }
        else
        {
            ball.GetComponent<Renderer>().material = ballsMats[0];
        }
        enabled = true;       
    }

    IEnumerator FinishExternal()//сoro
    {
        enabled = false;
        if(playMode == PlayMode.RECORD)
        {
            // If SaveDrop is still waiting, it is stopped and given a frame to store the shot
            // before externalReady is raised.
            if (!stopRecord)
            {
                stopRecord = true;
                yield return null;
            }
        }
        
        externalReady = true;
    }

    void AddScore(int v)
    {
        // In PLAY the friend gets the points stored in the replayed shot, not v; in RECORD the
        // player gets v.
        if (playMode == PlayMode.PLAY)
        {
            friendScore += currentExternalSB.points;
        }
        if(playMode == PlayMode.RECORD)
        {
            playerScore += v;
        }

        KangoballMenu._KM.SetScore(KangoballMenu.Side.FRIEND, friendScore);
        KangoballMenu._KM.SetScore(KangoballMenu.Side.PLAYER, playerScore);
    }

    internal void SetFailBall()
    {        
        // The throw vector is a fixed (0.5,0,0), a force of (67.5,0,0) toward +x, the side
        // spawnRect lies on relative to the basket. No spin is added, and the shot is recorded
        // through SaveDrop like a normal throw.
        startClick = ball.position + Vector3.right * 0.5f;
        trowV = startClick - ball.position;
        ball.GetComponent<Rigidbody>().isKinematic = false;
        ball.GetComponent<Rigidbody>().AddForce(trowV * 135f);        
        start = true;
        PointsRender(false);
        StartCoroutine(SaveDrop(trowV));
        trowV = Vector3.zero;
        ball.GetComponent<TrackRb>().StartRecord(0.01f);
    }
}
