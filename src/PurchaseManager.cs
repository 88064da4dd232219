/*
 * Persistent singleton that applies the chosen character's material to the player and runs the
 * character shop. On start, and whenever scene 0 loads, GetItem finds the saved prefab by name and
 * copies its material to the player mesh and its destroy particles. In the Purchase scene it
 * instantiates one shop item per prefab, locks those IStore does not list as owned, and highlights
 * the saved choice. Store entries, saved choices and clones are all matched by GameObject name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviour
{
    /// <summary>
    /// Used as a tag with FindGameObjectWithTag, not as an object name.
    /// </summary>
    private const string ITEM_HOLDER_NAME = "UICharacterItemHolder";
    /// <summary>
    /// PlayerPrefs key holding the selected prefab's name.
    /// </summary>
    private const string LAST_PLAYER_TAG = "p_LastPlayer";
    private const string BALANCE_TAG = "Balance";

    public static PurchaseManager Instance;

    public Sprite selectedSprite;

    public Sprite deselectedSprite;

    public GameObject[] itemPrefabs;

    public GameObject[] currentItems;

    public GameObject currentActiveItem;

    GameObject balanceInfoParent;

    GameObject itemHolder;

    GameObject balanceInfo;

    GameObject removeAd;

    List<int> randomCharacterUniquelist = new List<int>();

    /// <summary>
    /// Later instances destroy themselves, so a single manager persists across scene loads.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        GetItem();
    }

    /// <summary>
    /// Scene 0 re-applies the material, since the choice may have changed in the shop; the Purchase
    /// scene rebuilds the shop list.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (Application.loadedLevel == 0)
        {
            GetItem();
        }

        if (Application.loadedLevelName == "Purchase")
        {
            GetBalance();

            LoadItems();
        }
    }

    /// <summary>
    /// Runs the Find only while the reference is unset and the ad-removal product is owned.
    /// </summary>
    public void CheckToHideRemoveAd()
    {
        if (removeAd == null && IStore.IsPurchased(".removead"))
        {
            removeAd = GameObject.Find("RemoveAd");

            if (removeAd != null)
            {
                removeAd.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Updates lock state on the prefab assets in itemPrefabs, not on the clones in currentItems.
    /// </summary>
    public void CheckItems()
    {
        if (Application.loadedLevelName == "Purchase")
        {
            for (int i = 0; i < itemPrefabs.Length; i++)
            {
                PlayerInfo info = itemPrefabs[i].GetComponent<PlayerInfo>();

                Lock(info);

                if (IStore.IsPurchased(itemPrefabs[i].name))
                {
                    Unlock(info);
                }
            }
        }
    }

    /// <summary>
    /// currentItems is replaced on each call. itemHolder is searched again when null, which
    /// includes after its scene object is destroyed, since Unity compares destroyed objects as
    /// null.
    /// </summary>
    public void LoadItems()
    {
        CheckToHideRemoveAd();

        if (itemHolder == null)
        {
            itemHolder = GameObject.FindGameObjectWithTag(ITEM_HOLDER_NAME);
        }

        currentItems = new GameObject[itemPrefabs.Length];

        for (int i = 0; i < itemPrefabs.Length; i++)
        {
            GameObject tmpItem = Instantiate(itemPrefabs[i]);
            // Clones keep the prefab name so IStore lookups and the saved choice still match.
            tmpItem.name = itemPrefabs[i].name;
            // Setting transform.parent keeps world scale, so localScale is reset afterwards.
            tmpItem.transform.parent = itemHolder.transform;
            tmpItem.transform.localScale = PV.V_1_1_1;

            PlayerInfo info = tmpItem.GetComponent<PlayerInfo>();

            Lock(info);

            if (IStore.IsPurchased(tmpItem.name))
            {
                Unlock(info);
            }

            if (tmpItem.name == GetLastPlayerName())
            {
                Select(tmpItem.GetComponent<PlayerInfo>());
            }

            currentItems[i] = tmpItem;
        }
    }

    /// <summary>
    /// Applies the prefab whose name equals the saved choice; if none matches, the player's
    /// material is left unchanged.
    /// </summary>
    void GetItem()
    {
        for (int i = 0; i < itemPrefabs.Length; i++)
        {
            GameObject tmpItem = itemPrefabs[i];
            if (GetLastPlayerName() == string.Empty)
            {
                Spawn(itemPrefabs[i]);
                break;
            }

            if (tmpItem.name == GetLastPlayerName())
            {
                Spawn(tmpItem);
                break;
            }
        }
    }

    /// <summary>
    /// Nothing is instantiated: the prefab's bodyMaterial is copied onto the player mesh and the
    /// destroy particle renderer.
    /// </summary>
    void Spawn(GameObject item)
    {
        currentActiveItem = item;
        PlayerInfo info = currentActiveItem.GetComponent<PlayerInfo>();
        Player.Instance.meshRenderer.material = info.bodyMaterial;
        ParticleSystemRenderer particleRenderer = (ParticleSystemRenderer)Player.Instance.destroyParticleSystem.GetComponent<Renderer>();
        particleRenderer.material = info.bodyMaterial;
    }

    void SpawnPlayerEffect(PlayerInfo info)
    {
    }

    /// <summary>
    /// Caches the balance label and the currency panel by tag; Select animates that panel when
    /// funds are short.
    /// </summary>
    public void GetBalance()
    {
        if (balanceInfo == null)
        {
            balanceInfo = GameObject.FindGameObjectWithTag(BALANCE_TAG);
        }

        if (balanceInfo != null)
        {
            balanceInfo.GetComponent<Text>().text = IStore.GetBalance("vc").ToString();
        }

        if(balanceInfoParent == null)
        {
            balanceInfoParent = GameObject.FindGameObjectWithTag("CurrencyInfo");
        }
    }

    /// <summary>
    /// Scene 0 shows the balance in the context menu; the Purchase scene refreshes its own label.
    /// </summary>
    public void UpdateBalance()
    {
        if (Application.loadedLevel == 0)
        {
            ContextMenu.Instance.UIRubyBalance.text = IStore.GetBalance("vc").ToString();
        }
        else if(Application.loadedLevelName == "Purchase")
        {
            GetBalance();
        }
    }

    void SaveLastPlayerName(PlayerInfo playerInfo)
    {
        PlayerPrefs.SetString(LAST_PLAYER_TAG, playerInfo.gameObject.name);
    }

    /// <summary>
    /// Reading also seeds the key: an empty stored name becomes the first prefab's name, so later
    /// calls return that default.
    /// </summary>
    string GetLastPlayerName()
    {
        if (itemPrefabs.Length > 0 && PlayerPrefs.GetString(LAST_PLAYER_TAG) == string.Empty)
        {
            PlayerPrefs.SetString(LAST_PLAYER_TAG, itemPrefabs[0].gameObject.name);
        }
        return PlayerPrefs.GetString(LAST_PLAYER_TAG);
    }

    /// <summary>
    /// An owned item is highlighted and saved. An unowned one is bought when the "vc" balance is at
    /// least IStore.CHARACTER_PRICE; a balance equal to the price is enough. Otherwise a sound
    /// plays and the Holder animation is triggered.
    /// </summary>
    public void Select(PlayerInfo info)
    {
        if (IStore.IsPurchased(info.gameObject.name))
        {
            info.bg.sprite = selectedSprite;

            Unlock(info);

            SaveLastPlayerName(info);
        }
        else
        {
            if (IStore.GetBalance("vc") >= IStore.CHARACTER_PRICE)
            {
                IStore.Buy(info.gameObject.name);

                info.bg.sprite = selectedSprite;

                Unlock(info);

                SaveLastPlayerName(info);

                SoundManager.Instance.PlaySound(SoundManager.Instance.celebrate);
            }
            else
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.notEnoughRuby);

                balanceInfoParent.transform.Find("Holder").gameObject.GetComponent<Animator>().SetTrigger("isTrigger");
            }
        }
    }

    /// <summary>
    /// currentItems must already be filled by LoadItems.
    /// </summary>
    public void DeselectAll()
    {
        for (int i = 0; i < currentItems.Length; i++)
        {
            currentItems[i].GetComponent<PlayerInfo>().bg.sprite = deselectedSprite;
        }
    }

    /// <summary>
    /// Draws indices from GameBehaviour.UniqueRandomNumber until one names an unowned prefab other
    /// than index 0. It then buys that prefab, saves it as the choice and applies it through
    /// GetItem.
    /// </summary>
    public GameObject UnlockRandomCharacter()
    {
        bool isCharacterUnlocked = false;

        while(!isCharacterUnlocked)
        {
            int index = GameBehaviour.UniqueRandomNumber(itemPrefabs.Length, randomCharacterUniquelist);
            GameObject tmpGameObject = itemPrefabs[index];

            if(IStore.IsPurchased(tmpGameObject.name) == false && index != 0)
            {
                IStore.Buy(tmpGameObject.name);

                SaveLastPlayerName(tmpGameObject.GetComponent<PlayerInfo>());

                GetItem();

                isCharacterUnlocked = true;

                return tmpGameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true as soon as any prefab is not owned.
    /// </summary>
    public bool IsCharactersAvailable()
    {
        for (int i = 0; i < itemPrefabs.Length; i++)
        {
            if (IStore.IsPurchased(itemPrefabs[i].name) == false)
            {
                return true;
            }
        }

        return false;
    }

    private void Unlock(PlayerInfo info)
    {
        info.locker.SetActive(false);
        info.price.SetActive(false);
        info.characterImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Also resets the background to deselected. characterImage stays visible in both states; only
    /// the locker and price change.
    /// </summary>
    private void Lock(PlayerInfo info)
    {
        info.bg.sprite = deselectedSprite;
        info.locker.SetActive(true);
        info.price.SetActive(true);
        info.characterImage.gameObject.SetActive(true);
    }
}
