/*
 * Walks a pedestrian with a random look across the scene, left or right, on a 6-second linear
 * tween. When the walk ends and the game is not starting, the object is hidden and
 * Introduction.AnimPedestrian is called. After the game state becomes Starting, stopPedestrian is
 * set and the walk ends in destruction instead. OnLocationChanged also destroys a stopped
 * pedestrian. Start subscribes to the game state event and the location message, and OnDestroy
 * removes both.
 */
using UnityEngine;
using CalviLioKit;
using DG.Tweening;

public class PedestrianIntro : MonoBehaviour
{
    public Introduction introduction;
    public Transform hairGroup;
    public Transform eyesGroup;
    public Transform beardGroup;
    public Transform topGroup;
    public Transform bottomGroup;
    public Transform sleeveLGroup;
    public Transform sleeveRGroup;
    public Transform legUpLGroup;
    public Transform legUpRGroup;
    public Transform legDwLGroup;
    public Transform legDwRGroup;

    /// <summary>
    /// 1 means the walk goes from x -20 to -7.77, and 0 means the reverse. HidePedestrian reads it
    /// again after the walk ends.
    /// </summary>
    private int randomDir;
    private bool stopPedestrian;

    public void StartAnimation()
    {
        SetRandomLook();
        // Random.Range with ints excludes the maximum, so this gives 0 or 1, and the Invoke delays
        // below are 0 or 1 second.
        randomDir = Random.Range(0, 2);
        if (randomDir == 1)
        {
            Invoke("MoveRight", Random.Range(0, 2));
        }
        else
        {
            Invoke("MoveLeft", Random.Range(0, 2));
        }
    }

    private void MoveRight()
    {
        gameObject.SetActive(true);
        transform.rotation = Quaternion.Euler(new Vector3(0, -90, 0));
        transform.position = new Vector3(-20, 0, -6);
        transform.DOMove(new Vector3(-7.77f, 0, -6), 6).SetEase(Ease.Linear).OnComplete(HidePedestrian);
    }

    private void MoveLeft()
    {
        gameObject.SetActive(true);
        transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        transform.position = new Vector3(-7.77f, 0, -6);
        transform.DOMove(new Vector3(-20, 0, -6), 6).SetEase(Ease.Linear).OnComplete(HidePedestrian);
    }

    /// <summary>
    /// For a stopped pedestrian that walked right and ended at -7.77, it turns back and walks to
    /// -14 in 3 seconds before being destroyed. A stopped pedestrian that walked left is already at
    /// -20 and is destroyed at once.
    /// </summary>
    private void HidePedestrian()
    {
        transform.DOKill();

        if (stopPedestrian)
        {
            if (randomDir == 1)
            {
                transform.DORotate(new Vector3(0, 90, 0), 0.5f);
                transform.DOMove(new Vector3(-14, 0, -6), 3).SetDelay(0.5f).SetEase(Ease.Linear).OnComplete(DestroyPedestrian);
            }
            else
            {
                DestroyPedestrian();
            }
        }
        else
        {
            gameObject.SetActive(false);
            introduction.AnimPedestrian();
        }
    }

    private void DestroyPedestrian()
    {
        Destroy(gameObject);
    }

    private void SetRandomLook()
    {
        //Hair group
        int hairStylePos = Random.Range(1, 5);
        int colorPos = Random.Range(0, 6);
        // Hair children are laid out as blocks of four styles per colour. For example, colorPos 2
        // and hairStylePos 3 give 2*4+3-1 = 10, and the whole range is 0 to 23.
        int hairPos = colorPos * 4 + hairStylePos - 1;

        for (int i = 0; i < hairGroup.childCount; i++)
        {
            hairGroup.GetChild(i).gameObject.SetActive(i == hairPos);
        }

        //Eyes group
        int eyesPos = Random.Range(0, eyesGroup.childCount);
        for (int i = 0; i < eyesGroup.childCount; i++)
        {
            eyesGroup.GetChild(i).gameObject.SetActive(i == eyesPos);
        }

        //Clothes group
        int topPos = Random.Range(0, 5);
        // One index picks matching children in every clothing group, so each of those groups needs
        // at least as many children as topGroup. The leg groups are only switched when beardGroup
        // is set.
        for (int i = 0; i < topGroup.childCount; i++)
        {
            topGroup.GetChild(i).gameObject.SetActive(i == topPos);
            bottomGroup.GetChild(i).gameObject.SetActive(i == topPos);
            sleeveLGroup.GetChild(i).gameObject.SetActive(i == topPos);
            sleeveRGroup.GetChild(i).gameObject.SetActive(i == topPos);

            if (beardGroup != null)
            {
                legUpLGroup.GetChild(i).gameObject.SetActive(i == topPos);
                legUpRGroup.GetChild(i).gameObject.SetActive(i == topPos);
                legDwLGroup.GetChild(i).gameObject.SetActive(i == topPos);
                legDwRGroup.GetChild(i).gameObject.SetActive(i == topPos);
            }
        }

        //Beard group. Only in the male pedestrian prefab
        if (beardGroup != null)
        {
            int beardColorPos = Random.Range(0, 4);
            // Reuses the hair style with up to four beard colours, so the index is 0 to 15.
            int beardPos = beardColorPos * 4 + hairStylePos - 1;
            for (int i = 0; i < beardGroup.childCount; i++)
            {
                beardGroup.GetChild(i).gameObject.SetActive(i == beardPos);
            }
        }
    }

    private void OnGameStateChanged()
    {
        switch (GameManager.instance.gameState)
        {
            case GameState.Starting:
                stopPedestrian = true;
                break;
        }
    }

    private void OnLocationChanged()
    {
        if (gameObject != null && stopPedestrian)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        MessageKit.RemoveObserver(GameDelegate.kMessageLocationChanged, OnLocationChanged);
        GameManager.instance.gameStateChanged -= OnGameStateChanged;
    }

    private void Start()
    {
        GameManager.instance.gameStateChanged += OnGameStateChanged;
        MessageKit.AddObserver(GameDelegate.kMessageLocationChanged, OnLocationChanged);
    }
}
