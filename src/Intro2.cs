/*
 * Builds the intro scene backdrop from the level pool that matches the world's cell type. Init is
 * a coroutine: it picks a pool name from WorldManager, or keeps JUNGLE when there is none, sets
 * the sky theme and waits for GenLevel to create that pool before drawing objects from it. It then
 * lays a row of ground blocks under a ROOT object and places mask, tree and far background pieces
 * at fixed poses. The MOON and JUNGLE pool names also get extra hand-placed props.
 */
using System.Collections;
using UnityEngine;


public class Intro2 : MonoBehaviour {

    public static Intro2 _I2;
    /// <summary>
    /// The default is used only when WorldManager._WM is null; otherwise Init overwrites it.
    /// </summary>
    private string currentPoolName = "JUNGLE";


    void Awake() {
        _I2 = this;
    }

    void Start () {}

    public IEnumerator Init() {
        // Resuming on the next frame means the Awake and Start methods of scene objects have run
        // before the world state is read.
        yield return null;

        if (WorldManager._WM != null) {
            // A completed task uses its target cell's type, otherwise the player's current cell
            // type is used. The enum name becomes the pool name, so it must match a pool GenLevel
            // can create.
            if (WorldManager._WM.worldPlayer.currentTask != null && WorldManager._WM.worldPlayer.currentTask.complete) {
                currentPoolName = WorldManager._WM.worldPlayer.currentTask.targetCell.cellType.ToString();
            }
            else {
                currentPoolName = WorldManager._WM.worldPlayer.currentCell.cellType.ToString();
            }
        }

        GenLevel._GL.SetSkyTheme(currentPoolName);
        // This must finish before any GetPool call below, since those calls draw from the pool it
        // creates.
        yield return StartCoroutine(GenLevel._GL.CreateLevelPool(currentPoolName));


        var blockSize = 16.5f;
        GameObject root = new GameObject();
        root.name = "ROOT";
        // Create Blocks - ground
        for (int i = -1; i < 6; i++) {
            LevelBlockType type = LevelBlockType.GROUND_CLEAR;

            GameObject blockObj = GenLevel._GL.GetPoolRandomObjByType(currentPoolName, type, new Vector3(), Quaternion.identity);
            // With blockSize 16.5, i from -1 to 5 gives seven blocks at x = -16.5, 0, 16.5 and on
            // up to 82.5.
            blockObj.transform.position = new Vector3(i * blockSize, 0, 0);

            // add to root parent
            blockObj.transform.SetParent(root.transform);
        }

        root.transform.position = new Vector3(-4.36f, -1, 1.72f);
        // Scaling the root after the blocks are parented shrinks their spacing too. A block's
        // world x becomes -4.36 + 0.8 × i × 16.5, so for i = 5 it is 61.64.
        root.transform.localScale = Vector3.one * 0.8f;

        // Create Mask
        GameObject maskObj = GenLevel._GL.GetPoolRandomObjByType(currentPoolName, LevelBlockType.MASK_MIDDLE, new Vector3(), Quaternion.identity);
        // A null result from the pool skips this piece rather than placing it.
        if (maskObj != null) {
            maskObj.transform.position = new Vector3(112f, 1, 45f);
            maskObj.transform.rotation = Quaternion.Euler(0, 52, 0);
        }

        // Create Tree
        GameObject treeObj = GenLevel._GL.GetPoolRandomObjByType(currentPoolName, LevelBlockType.BACKGROUND_NEAR_1, new Vector3(), Quaternion.identity);
        if (treeObj != null) {
            treeObj.transform.position = new Vector3(11.3f, -0.3f, 16.5f);
            treeObj.transform.rotation = Quaternion.Euler(0, 23.3f, 0);
        }

        // Create Far
        GameObject farObj = GenLevel._GL.GetPoolRandomObjByType(currentPoolName, LevelBlockType.BACKGROUND_FAR_2, new Vector3(), Quaternion.identity);
        // Only six pool names get a far-object pose. For any other name, JUNGLE included, the far
        // object is left as GetPoolRandomObjByType returned it.
        if (farObj != null) {
            if (currentPoolName == "FIELD") {
                farObj.transform.position = new Vector3(-42, 0, 245);
                farObj.transform.rotation = Quaternion.Euler(0, 40.7f, 0);
            }
            if (currentPoolName == "JUNGLE_MOUNT") {
                farObj.transform.position = new Vector3(346, 0, 91);
                farObj.transform.rotation = Quaternion.Euler(0, 61f, 0);
            }
            if (currentPoolName == "CAVE") {
                farObj.transform.position = new Vector3(83.2f, -1.4f, 72.6f);
                farObj.transform.rotation = Quaternion.Euler(0, 66f, 0);
            }
            if (currentPoolName == "FOREST") {
                farObj.transform.position = new Vector3(365f, 56, 45);
                farObj.transform.rotation = Quaternion.Euler(0, 44f, 0);
            }
            if (currentPoolName == "JUNGLE_VOLCANO") {
                farObj.transform.position = new Vector3(377, 16.1f, 125);
                farObj.transform.rotation = Quaternion.Euler(0, 65f, 0);
            }
            // MOON also scales the far object tenfold and adds two mountains. It lays three
            // moon_field pieces 99 units apart at x = 0, 99 and 198, each tilted -5 degrees about
            // x.
            if (currentPoolName == "MOON") {
                farObj.transform.position = new Vector3(663f, 86f, 225);
                farObj.transform.localScale = Vector3.one * 10;
                GenLevel._GL.GetLevelPoolObjByName("moon_mount_02", new Vector3(421f, 24, 271), Quaternion.Euler(0, 60f, 0));

                GenLevel._GL.GetLevelPoolObjByName("moon_mount_back_01", new Vector3(0, 0, 0), Quaternion.identity);
                GenLevel._GL.GetLevelPoolObjByName("moon_field", new Vector3(0, 0, 0), Quaternion.Euler(-5, 0, 0));
                GenLevel._GL.GetLevelPoolObjByName("moon_field", new Vector3(99, 0, 0), Quaternion.Euler(-5, 0, 0));
                GenLevel._GL.GetLevelPoolObjByName("moon_field", new Vector3(198f, 0, 0), Quaternion.Euler(-5, 0, 0));
            }
        }

        // create for jungle
        if (currentPoolName == "JUNGLE") {
            // Each prop is fetched by exact object name from the jungle pool and placed at a fixed
            // world pose. None of these are parented to ROOT, so the 0.8 scale does not apply to
            // them.
            GenLevel._GL.GetLevelPoolObjByName("black_tree_01", new Vector3(49.8f, -8.8f, 33.5f), Quaternion.Euler(0, 52f, 0));
            GenLevel._GL.GetLevelPoolObjByName("black_tree_02", new Vector3(64.8f, -3.3f, 22.7f), Quaternion.Euler(0, 44f, 0));

            GenLevel._GL.GetLevelPoolObjByName("bush_01", new Vector3(21f, 1.5f, 4.3f), Quaternion.Euler(0, 46f, 0));
            GenLevel._GL.GetLevelPoolObjByName("bush_02", new Vector3(16.1f, -0.6f, 8.6f), Quaternion.Euler(0, 34.3f, 0));

            GenLevel._GL.GetLevelPoolObjByName("godRayM", new Vector3(21.6f, 7f, 7.7f), Quaternion.Euler(0f, 0f, 0));
            GenLevel._GL.GetLevelPoolObjByName("godRayL", new Vector3(16.22f, 4.75f, 1.25f), Quaternion.Euler(0f, 0f, 0));
            GenLevel._GL.GetLevelPoolObjByName("godRayS", new Vector3(24.3f, 10.1f, 6.4f), Quaternion.Euler(0f, 0f, 0));

            GenLevel._GL.GetLevelPoolObjByName("medium_tree_simple", new Vector3(38.4f, 0.1f, 18.5f), Quaternion.Euler(0f, 28.6f, 0));
            GenLevel._GL.GetLevelPoolObjByName("medium_tree_liana", new Vector3(44.4f, 0.1f, 5.5f), Quaternion.Euler(0f, 58.4f, -13f));

            GenLevel._GL.GetLevelPoolObjByName("fogSpot_02", new Vector3(30.4f, 14.5f, 4.7f), Quaternion.Euler(0f, 41.3f, 0));
        }
    }

    public void Clear() {
        // This uses the legacy single-scene load, which replaces the current scene along with
        // everything Init generated.
        Application.LoadLevel("untro");
    }

}
