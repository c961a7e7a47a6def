/*
 * Builds a suit pack for each character, Key and Abo, for the chosen theme. A pack loads a texture
 * from Resources and, for SPACE, lists child paths of extra meshes to switch on per body type.
 * SetCurrentTheme rebuilds both packs and then asks IntroMenu to re-suit everything. SetKeyByType
 * and SetAboByType apply a pack to a model root and need the matching SetTheme call first, because
 * the packs are created there. Textures go onto the renderer's shared material, so every object
 * sharing that material changes too.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuitPack
{
    public Texture2D texture;
    /// <summary>
    /// Maps a body type to paths, relative to the model root, of objects to toggle; a body type
    /// without an entry has nothing to toggle.
    /// </summary>
    public Dictionary<SuitsManager.BodyType, List<string>> enablingTransform = new Dictionary<SuitsManager.BodyType, List<string>>();
}

public class SuitsManager : MonoBehaviour
{
    public static SuitsManager _SM;

    public enum SuitTheme
    {
        DEFAULT,
        SPACE
    }

    /// <summary>
    /// Records the last theme passed to SetCurrentTheme; the per-character setters don't update it.
    /// </summary>
    public SuitTheme currentTheme = SuitTheme.DEFAULT;

    public SuitPack suitPack_Key;
    public SuitPack suitPack_Abo;

    public enum BodyType
    {
        INTRO,
        GAME,
        DOLL,
        RHINO
    }



    // Use this for initialization
    void Awake()
    {
        _SM = this;
    }


    public void SetCurrentTheme(SuitTheme theme)
    {
        currentTheme = theme;
        SetThemeKey(theme);
        SetThemeAbo(theme);
        // Re-suiting is skipped when no IntroMenu instance has registered.
        if (IntroMenu._IM != null)
        {
            IntroMenu._IM.SuitAll();
        }

    }

    public void SetThemeKey(SuitTheme theme)
    {
        // A fresh pack on each call, so paths from a previous theme never carry over; DEFAULT adds
        // no paths.
        suitPack_Key = new SuitPack();
        switch (theme)
        {
            case SuitTheme.SPACE:
                suitPack_Key.texture = LoadTexture("Suits/Key/SPACE/DF");
                // INTRO reaches the helmet through Head while the other types use kangoo_Head, and
                // RHINO paths start under rhino_ride.
                suitPack_Key.enablingTransform.Add(BodyType.INTRO, new List<string> { "kangoo_Pelvis/kangoo_Spine1/kangoo_Spine2/kangoo_Spine3/kangoo_Ribcage/kangoo_Neck/Head/helmet" });
                suitPack_Key.enablingTransform.Add(BodyType.RHINO, new List<string> { "rhino_ride/kangoo_Pelvis/kangoo_Spine1/kangoo_Spine2/kangoo_Spine3/kangoo_Ribcage/kangoo_Neck/kangoo_Head/helmet" });
                suitPack_Key.enablingTransform.Add(BodyType.GAME, new List<string> { "kangoo_Pelvis/kangoo_Spine1/kangoo_Spine2/kangoo_Spine3/kangoo_Ribcage/kangoo_Neck/kangoo_Head/helmet" });
                suitPack_Key.enablingTransform.Add(BodyType.DOLL, new List<string> { "kangoo_Pelvis/kangoo_Spine1/kangoo_Spine2/kangoo_Spine3/kangoo_Ribcage/kangoo_Neck/kangoo_Head/helmet" });

              
                break;

            case SuitTheme.DEFAULT:
                suitPack_Key.texture = LoadTexture("Suits/Key/DEFAULT/DF");
                break;

        }
    }

    public void SetKeyByType(Transform root, BodyType btype)
    {
        // Listed meshes are switched on before the texture is assigned; under DEFAULT nothing is
        // toggled.
        TurnKeyMeshesByType(root, btype, true);
        switch (btype)
        {
            case BodyType.INTRO:
                root.FindChild("kan_04").GetComponent<Renderer>().sharedMaterial.mainTexture = suitPack_Key.texture;
                break;

            case BodyType.GAME:
                root.FindChild("kan_04").GetComponent<Renderer>().sharedMaterial.mainTexture = suitPack_Key.texture;
                break;

            case BodyType.RHINO:
                // The rhino rig nests the Key body under rhino_ride.
                root.FindChild("rhino_ride/kan_04").GetComponent<Renderer>().sharedMaterial.mainTexture = suitPack_Key.texture;
                break;

            case BodyType.DOLL:
                root.FindChild("kan_04").GetComponent<Renderer>().sharedMaterial.mainTexture = suitPack_Key.texture;
                break;
        }


    }

    public void TurnKeyMeshesByType(Transform root, BodyType btype, bool turn)
    {
        if (suitPack_Key.enablingTransform.ContainsKey(btype))
        {
            foreach (string s in suitPack_Key.enablingTransform[btype])
            {
                // Each path is resolved from root through slash-separated child names.
                root.FindChild(s).gameObject.SetActive(turn);
            }
        }

      
    }

    public void SetThemeAbo(SuitTheme theme)
    {
        suitPack_Abo = new SuitPack();
        switch (theme)
        {
            case SuitTheme.SPACE:
                suitPack_Abo.texture = LoadTexture("Suits/Abo/SPACE/aboDF");
                suitPack_Abo.enablingTransform.Add(BodyType.GAME, new List<string> { "Base HumanPelvis/Base HumanSpine1/Base HumanSpine2/Base HumanRibcage/Base HumanNeck/Base HumanHead/helmet" });
                break;

            case SuitTheme.DEFAULT:
                suitPack_Abo.texture = LoadTexture("Suits/Abo/DEFAULT/aboDF");
                break;

        }
    }

    public void SetAboByType(Transform root, BodyType btype)
    {
        TurnAboMeshesByType(root, btype, true);
        // Only GAME bodies get the Abo texture; the other body types are left untouched.
        switch (btype)
        {
            case BodyType.INTRO:
                break;

            case BodyType.GAME:
                root.FindChild("body_topo").GetComponent<Renderer>().sharedMaterial.mainTexture = suitPack_Abo.texture;
                break;

            case BodyType.RHINO:
                break;

            case BodyType.DOLL:
                break;
        }


    }

    public void TurnAboMeshesByType(Transform root, BodyType btype, bool turn)
    {
        if (suitPack_Abo.enablingTransform.ContainsKey(btype))
        {
            foreach (string s in suitPack_Abo.enablingTransform[btype])
            {
                root.FindChild(s).gameObject.SetActive(turn);
            }
        }


    }

    private Texture2D LoadTexture(string path)
    {
        // Resources.Load returns null when no Texture2D exists at the path.
        return Resources.Load<Texture2D>(path);
    }


}
