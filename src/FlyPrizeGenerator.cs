/*
 * Spawns flying prizes, enemies and birds ahead of the camera, every frame. Init builds one
 * GenParamsForPrize per listed type with its own interval. StartGenerate runs Generate, which
 * counts each entry's cooldown (timeForNew) down and then its mainTimer up. When mainTimer passes
 * timeToPrize, Generate resets it and asks CheckCondition, at a position ahead of the camera.
 * CheckCondition rolls per-type odds, may change the offset and cooldown, and returns true when
 * PrizeManager should create the prize. The enemy and bird types spawn through ObjInit instead and
 * return false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Mutable state for one prize type. noPrize counts failed rolls for the guaranteed-spawn rules,
/// timeForNew is a cooldown, and offset is added to defaultOffset.
/// </summary>
public class GenParamsForPrize
{
    public FlyPrizeType type;
    public float timeToPrize;
    public float mainTimer;
    public int noPrize;
    public float timeForNew;
    public Vector3 offset; 
}
public class FlyPrizeGenerator : MonoBehaviour
{
    public static FlyPrizeGenerator _FPG;
    List<GenParamsForPrize> paramsList = new List<GenParamsForPrize>();

    Vector3 defaultOffset = new Vector3(20,3,-5.1f);

    Transform target;
    bool generateProcess;
    public bool noEnemy;

    void Awake()
    {
        _FPG = this;
    }

    private void Start()
    {
        target = Camera.main.transform;
    }
    public void Init(FlyPrizeType[] prizesTypes)
    {
        SetupGenParams(prizesTypes);
    }
    public void StartGenerate()
    {
        Debug.Log("GENERATE!");
		// Stopping all coroutines first keeps a single Generate loop running when StartGenerate is
		// called again.
		StopAllCoroutines();
        StartCoroutine(Generate());
    }
    public void StopGenerate()
    {
        generateProcess = false;
    }
    IEnumerator Generate()
    {
        generateProcess = true;
        while(generateProcess)
        {
            // While the game is over, no timers advance.
            if(GameManager._GM.gameOver)
            {
                yield return null;
                continue;
            }
            for(int i = 0; i < paramsList.Count; i++)
            {
                if(paramsList[i].timeForNew > 0)
                    paramsList[i].timeForNew -= Time.deltaTime;
                else
                {
                    paramsList[i].mainTimer +=  Time.deltaTime;
                    if(paramsList[i].mainTimer > paramsList[i].timeToPrize)
                    {
                        paramsList[i].mainTimer = 0;
                        // pos is computed before CheckCondition, so an offset picked on a success
                        // moves the next spawn of that type, not this one.
                        Vector3 off = paramsList[i].offset + defaultOffset;
                        // Vector3.right*x keeps only the camera's x. For example, a GEM with
                        // offset y 12 spawns at (camX+20, 15, -5.1).
                        Vector3 pos = Vector3.right * target.position.x + off;

                        if(CheckCondition(i,pos))
                        {
                            // A prize is created only while a KangooControl instance exists, and
                            // it receives the player's horizontal velocity.
                            if(KangooControl._KC != null)
                                PrizeManager._PM.CreateFlyPrize(pos, paramsList[i].type, KangooControl._KC.rb.velocity.x);
                        }
                    }
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Each call replaces the whole list. A type repeated in the array gets its own entry, and
    /// types missing from the switch are ignored. Intervals are 4 s for BALL, POTS and GEM, 3 s for
    /// ENEMY, 5 s for BIRD, 7 s for RHINO and 10 s for RANDOM.
    /// </summary>
    void SetupGenParams(FlyPrizeType[] types)
    {
        GenParamsForPrize p = new GenParamsForPrize();
        paramsList.Clear();
        foreach(FlyPrizeType t in types)
        {
            switch(t)
            {
                case FlyPrizeType.BALL:
                p = new GenParamsForPrize();
                p.type = FlyPrizeType.BALL;
                p.timeToPrize = 4;
                p.mainTimer = 0;
                p.noPrize = 0;
                paramsList.Add(p);
                break;
                case FlyPrizeType.POTS:
                p = new GenParamsForPrize();
                p.type = FlyPrizeType.POTS;
                p.timeToPrize = 4;
                p.mainTimer = 0;
                paramsList.Add(p);
                break;
                case FlyPrizeType.RHINO:
                p = new GenParamsForPrize();
                p.type = FlyPrizeType.RHINO;
                p.timeToPrize = 7;
                p.mainTimer = 0;
                paramsList.Add(p);
                break;
                case FlyPrizeType.RANDOM:
                p = new GenParamsForPrize();
                p.type = FlyPrizeType.RANDOM;
                p.timeToPrize = 10;
                p.mainTimer = 0;
                p.noPrize = 0;
                paramsList.Add(p);
                break;
                case FlyPrizeType.ENEMY:
                p = new GenParamsForPrize();
                p.type = FlyPrizeType.ENEMY;
                p.timeToPrize = 3;
                p.mainTimer = 0;
                paramsList.Add(p);
                break;
                case FlyPrizeType.BIRD:
                p = new GenParamsForPrize();
                p.type = FlyPrizeType.BIRD;
                p.timeToPrize = 5;
                p.mainTimer = 0;
                paramsList.Add(p);
                break;
                case FlyPrizeType.GEM:
                p = new GenParamsForPrize();
                p.type = FlyPrizeType.GEM;
                p.timeToPrize = 4;
                p.mainTimer = 0;
                p.offset = Vector3.up * 12;
                paramsList.Add(p);
                break;
            }
        }
    }
    bool CheckCondition(int id, Vector3 pos)
    {
        // check is never set, so only the explicit return(true) branches report a prize.
        bool check = false;
        int rand = Random.Range(0,100);
        switch(paramsList[id].type)
        {
            case FlyPrizeType.BALL:
            // The chance is 15+10*ballsMagnet percent. Once five rolls in a row have missed, the
            // next roll always succeeds. For example, ballsMagnet 2 succeeds when rand is below
            // 35.
            if(rand < 15 + GameManager._GM.ballsMagnet*10 || paramsList[id].noPrize > 4)
            {
                paramsList[id].noPrize = 0;
                return(true);
            }
            else
            {
                paramsList[id].noPrize++;
            }
            break;
            case FlyPrizeType.POTS:

            if(Random.Range(0,100) < 30)
            {
                paramsList[id].offset = Vector3.up * Random.Range(0,7.5f);
                return(true);
            }
            break;

            case FlyPrizeType.RHINO:
            int rhinoValue = GameManager._GM.rhinoValue;
            int rhinoValueMaxPrize = 12 * 20;
            // A spawn is guaranteed once noPrize*7 exceeds 240-60*rhinoValue. For example,
            // rhinoValue 1 gives 180, so 26 misses in a row are needed. At rhinoValue 4 or more,
            // one miss is enough.
            bool noPrizeForRhino =  paramsList[id].noPrize*7 > rhinoValueMaxPrize - (rhinoValue * 60);
            if(noPrizeForRhino)
            {

                Debug.Log("NO PRIZE EVENT!>" + 
                    paramsList[id].noPrize * 60 + ">" +
                    (rhinoValueMaxPrize- (rhinoValue * 60)));
            }
            // The chance is 3+3*rhinoValue percent. A success also blocks rhinos for 30 s.
            if(rand < 3 + rhinoValue * 3 || noPrizeForRhino)
            {
                paramsList[id].offset = Vector3.up * Random.Range(0,7.5f);
                paramsList[id].timeForNew = 30;
                paramsList[id].noPrize = 0;
                return(true);
            }
            else
            {
                paramsList[id].noPrize++;
            }
            break;

            case FlyPrizeType.RANDOM:
            // 5 percent, followed by a 10 s cooldown.
            if(Random.Range(0,100) < 5)
            {
                paramsList[id].timeForNew = 10;
                return(true);
            }
            break;
            case FlyPrizeType.ENEMY:
            // Always reports false. An enemy is placed through ObjInit only when the active
            // obstacles include ENEMIES and noEnemy is off.
            if(noEnemy)
                return(false);
            if(ObstacleManager._OM.obstacles.Contains(ObstacleTypes.ENEMIES))
            {
                ObjInit._OI.SetEnemy(pos);
            }
            break;
            case FlyPrizeType.BIRD:
            // The chance is 5+3*bird percent. On a success the bird is placed directly and a 10 s
            // cooldown starts, but the method still returns false.
            if(rand < 5 + GameManager._GM.bird * 3)
            {
                ObjInit._OI.SetBird(pos);
                paramsList[id].timeForNew = 10;
            }
            
            break;
            case FlyPrizeType.GEM:
            // Gems appear only while the player's bird flag is set, 30 percent of the time, at the
            // next spawn height of 12–15 above the base.
            if(Random.Range(0,100) < 30 && KangooControl._KC != null && KangooControl._KC.bird)
            {
                paramsList[id].offset = Vector3.up * Random.Range(12f,15);
                paramsList[id].timeForNew = 10;
                return(true);
            }
            break;
        }
        return(check);
    }
}
