/*
 * Per-character shop item data; Select clears every item's highlight, then PurchaseManager
 * selects, buys or rejects this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour {

    public Image bg;
    public Image characterImage;
    public Material bodyMaterial;
    public GameObject price;
    public GameObject locker;

    public void Select()
    {
        PurchaseManager.Instance.DeselectAll();

        PurchaseManager.Instance.Select(this);
    }
}
