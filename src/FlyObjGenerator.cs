/*
 * Drives timed rolls for flying objects. Init builds one parameter entry per requested type, then
 * a coroutine walks the entries every frame. Each entry first counts down its start delay, then
 * adds frame time to mainTimer. Whenever mainTimer passes timeToPrize, the timer restarts and
 * CheckCondition rolls for a prize. StopGenerate lets the loop end at its next check, and
 * StartGenerate restarts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlyObjGenerator : MonoBehaviour
{
    public static FlyObjGenerator _FO;

    private List<GenParamsForFlyObj> paramsList = new List<GenParamsForFlyObj>();

    Vector3 defaultOffset = new Vector3(20f, 3f, -5.1f);

    Transform target;

    bool generateProcess = false;

    void Awake()
    {
        _FO = this;
    }

    void Start()
    {
        target = Camera.main.transform;
    }

    public void Init(FlyObjType[] prizesTypes)
    {
        SetupGenParams(prizesTypes);
        StartGenerate();
    }

    public void StartGenerate()
    {
        Debug.Log("GENERATE!");
        // Stopping first keeps only one Generate loop running.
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
        while (generateProcess)
        {
            for (int i = 0; i < paramsList.Count; i++)
            {
                //start delay
                if (paramsList[i].timeForNew > 0f)
                {
                    paramsList[i].timeForNew -= Time.deltaTime;
                    continue;
                }
                //gener time start
                paramsList[i].mainTimer += Time.deltaTime;
                // Uses scaled time, so nothing advances while timeScale is 0; a timeToPrize of 4
                // gives one roll about every 4 seconds.
                if (paramsList[i].mainTimer > paramsList[i].timeToPrize)
                {
                    paramsList[i].mainTimer = 0f;
                    //Check condition and gen
                    if (CheckCondition(i))
                    {
                        Vector3 offset = paramsList[i].offset + defaultOffset;
                        if (KangooControl._KC != null)
                        {
                        }
                    }
                }
                
            }
            yield return null;
        }
    }

    private void SetupGenParams(FlyObjType[] types)
    {
        GenParamsForFlyObj param = new GenParamsForFlyObj();
        paramsList.Clear();
        foreach (FlyObjType t in types)
        {
            switch(t)
            {
                case FlyObjType.DUMMY:
                    param = new GenParamsForFlyObj();
                    param.type = FlyObjType.DUMMY;
                    param.timeToPrize = 4f;
                    param.mainTimer = 0f;
                    param.noPrize = 0;
                    // Only DUMMY gets an entry and other types are skipped; timeForNew and offset
                    // keep their defaults, so rolling starts without delay.
                    paramsList.Add(param);
                    break;
            }
        }
    }

    private bool CheckCondition(int id)
    {
        bool result = false;

        switch (paramsList[id].type)
        {
            case FlyObjType.DUMMY:
                // Random.Range with ints excludes the upper bound, so with ballsMagnet 0 the
                // chance is 1 in 10 and with 5 it is 1 in 5. After five misses in a row noPrize
                // reaches 5, and the next roll always succeeds.
                if (Random.Range(0, 10 - GameManager._GM.ballsMagnet) < 1 || paramsList[id].noPrize > 4)
                {
                    paramsList[id].noPrize = 0;
                    return true;
                }
                paramsList[id].noPrize++;
                break;
        }
        return result;
    }
} 

public class GenParamsForFlyObj
{
    public FlyObjType type;
    public float timeToPrize;
    public float mainTimer;
    /// <summary>
    /// Count of consecutive failed rolls; reset on success.
    /// </summary>
    public int noPrize;
    //when main is start-generating
    public float timeForNew;
    public Vector3 offset;
}
