/*
 * Holds a market item ID and passes it to Store._S.ItemButton on SendMyID.
 */
using UnityEngine;
using uTools;

public class StoreItemButton : MonoBehaviour
{
    public int mainID;

    public void SendMyID()
    {
        Store._S.ItemButton(mainID);
    }

    public void CheckForDrag()
    {
    }
}
