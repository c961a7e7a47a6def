/*
 * Builds the level once a theme name is known. With auto set, the name comes from the inspector;
 * otherwise it comes from the world player's cell type. GenLevel, GenElements and KangaballLevel
 * are then called in a fixed order, and each pool load is awaited before the level is generated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KangaballLevelGen : MonoBehaviour
{
    public static KangaballLevelGen _KLG;
    public Transform target;

    public bool auto;
    public string currentPoolName;

    void Awake()
    {
        _KLG = this;
    }

    void Start()
    {
        // Without auto, the build starts only when a KangaballChallenge instance already exists;
        // otherwise nothing is generated.
        if (auto) Init(currentPoolName);
        else if (KangaballChallenge._KC != null) StartCoroutine(Init());
    }

    public void Init(string poolName)
    {
        currentPoolName = poolName;
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Resumes on the next frame, after every Start call of the current frame has run.
        yield return null;

        if (!auto && WorldManager._WM != null)
        {
            // A finished task gives its target cell's type as the theme, otherwise the current
            // cell's type is used; this overrides any inspector value.
            if (WorldManager._WM.worldPlayer.currentTask != null && WorldManager._WM.worldPlayer.currentTask.complete)
                currentPoolName = WorldManager._WM.worldPlayer.currentTask.targetCell.cellType.ToString();
            else
                currentPoolName = WorldManager._WM.worldPlayer.currentCell.cellType.ToString();

            Debug.Log("CURRENT POOL NAME>" + currentPoolName);
        }

        GenLevel._GL.SetSkyTheme( currentPoolName );

        yield return StartCoroutine(GenLevel._GL.CreateLevelPool(currentPoolName));

        float blockSize = 16.5f;

        GameObject root = new GameObject();
        root.name = "ROOT";

        yield return StartCoroutine(GenElements._GE.CreateLevelPool("SHARED"));

        GenLevel._GL.SetTarget(target);

        GenLevel._GL.GenerateLevel(currentPoolName);

        KangaballLevel._KL.Init(new Vector3(-blockSize * 3.0f, 1f, -4.8f));
    }

    public void Clear()
    {
        Application.LoadLevel("untro");
    }
}
