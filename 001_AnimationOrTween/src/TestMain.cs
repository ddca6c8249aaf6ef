/*
 * Previews particle effects. Three folders of prefabs are loaded from Resources into AllParticle,
 * which is indexed by PageIndex (category) and ChooseIndex (effect within it). NGUI popup lists
 * choose the category and the effect, and the scroll wheel or arrow keys step through effects. A
 * left click on the object named "Plane" spawns the chosen effect at the hit point, and how it is
 * spawned depends on the category. Category 1 instances are tracked in curFX and destroyed
 * whenever the selection or page changes. Holding the right button turns Cam.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestMain : MonoBehaviour
{
    public GameObject[] BulletParticle;
    public GameObject[] ConservationParticle;
    public GameObject[] StandardParticle;
    private GameObject PopupList;
    private GameObject ClassList;
    private bool OnOpenList;
    private bool OnOpenClass;
    public int ChooseIndex;
    public int PageIndex;
    public GameObject Cam;

    //測試按下滑鼠時間
    private float clickTime;
    private bool StartTrail;
    public float OffsetY=1f;
    private UILabel curFxName;

    /// <summary>
    /// Order matches pageName: 0 Bullet, 1 Conservation, 2 Standard.
    /// </summary>
    public List<GameObject[]>AllParticle=new List<GameObject[]> ();
    private string[] pageName = { "Bullet", "Conservation", "Standard" };
    private List<GameObject> curFX = new List<GameObject>();
    // Use this for initialization
    void Start()
    {
        PopupList = GameObject.Find("UI Root/PopupList");
        ClassList= GameObject.Find("UI Root/ClassList");
        curFxName = GameObject.Find("UI Root/name").GetComponent<UILabel>();

        //Initial Particle content
        Object[] tempLoad1 = Resources.LoadAll("ParticleResource/_bullet_effect");

        BulletParticle = new GameObject[tempLoad1.Length];

        for (int i = 0; i < tempLoad1.Length; i += 1)
        {
            BulletParticle[i] = (GameObject)tempLoad1[i];
        }

        Object[] tempLoad2 = Resources.LoadAll("ParticleResource/_conservation_effect");

        ConservationParticle = new GameObject[tempLoad2.Length];

        for (int i = 0; i < tempLoad2.Length; i += 1)
        {
            ConservationParticle[i] = (GameObject)tempLoad2[i];
        }

        Object[] tempLoad3 = Resources.LoadAll("ParticleResource/_Standard_effect");

        StandardParticle = new GameObject[tempLoad3.Length];

        for (int i = 0; i < tempLoad3.Length; i += 1)
        {
            StandardParticle[i] = (GameObject)tempLoad3[i];
        }


        AllParticle.Add(BulletParticle);
        AllParticle.Add(ConservationParticle);
        AllParticle.Add(StandardParticle);

        // The PageIndex set in the inspector picks the starting page. InitPopupListItem also
        // resets ChooseIndex to 0.
        InitPopupListItem(AllParticle[PageIndex]);

        ClassList.transform.Find("Label").GetComponent<UILabel>().text=pageName[PageIndex];
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit))
            {
                // Hits on any other collider spawn nothing.
                if (hit.transform.name == "Plane")
                {
                    //Bullet
                    if (PageIndex == 0)
                    {
               
                        // Bullet effects get a random yaw. DestroySelf and FXMove are added only
                        // when the prefab lacks them, so a component already on the prefab is not
                        // duplicated.
                        GameObject temp = GameObject.Instantiate(AllParticle[PageIndex][ChooseIndex], hit.point, Quaternion.identity) as GameObject;
                        temp.SetActive(true);
                        temp.transform.Rotate(0, Random.Range(0, 360), 0);
                        if (temp.GetComponent<DestroySelf>()==null) {
                            temp.AddComponent<DestroySelf>();
                        }
                        if (temp.GetComponent<FXMove>()==null) {
                            temp.AddComponent<FXMove>();
                        }
                   
           
                        
                    }
                    else if (PageIndex == 1)
                    {
                        // Conservation effects keep the prefab rotation and get no DestroySelf.
                        // They stay in curFX until CheckConservationeffect removes them.
                        GameObject temp = GameObject.Instantiate(AllParticle[PageIndex][ChooseIndex], hit.point, AllParticle[PageIndex][ChooseIndex].transform.rotation) as GameObject;
                        temp.SetActive(true);
                        curFX.Add(temp);
                       
                    }
                    else if (PageIndex == 2)
                    {
                        // Standard effects keep the prefab rotation and are given DestroySelf, but
                        // are not tracked.
                        GameObject temp = GameObject.Instantiate(AllParticle[PageIndex][ChooseIndex], hit.point, AllParticle[PageIndex][ChooseIndex].transform.rotation) as GameObject;
                        temp.SetActive(true);
                        if (temp.GetComponent<DestroySelf>() == null) {
                            temp.AddComponent<DestroySelf>();
                        }
                   

                   
                    }

                   

                }
            }
          
        }
        if (Input.GetMouseButton(1))
        {

            // Yaw only, at twice the horizontal mouse delta, while the right button is held.
            Cam.transform.Rotate(0, Input.GetAxis("Mouse X") * 2,0);
        }
        if (Input.GetAxis("Mouse ScrollWheel") > 0f||Input.GetKeyDown("up"))
        {
            // Steps back one, clamped at 0. For example, 3 becomes 2 and 0 stays 0.
            ChooseIndex = ChooseIndex >= 1 ? ChooseIndex -1 : 0;
            PopupList.transform.Find("Label").GetComponent<UILabel>().text = AllParticle[PageIndex][ChooseIndex].name;

            CheckTitleName();
            // Changing the effect clears any lingering Conservation instances.
            CheckConservationeffect();
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f || Input.GetKeyDown("down"))
        {
            // Steps forward one, clamped at the last index. With 5 effects, 4 stays 4.
            ChooseIndex = ChooseIndex < AllParticle[PageIndex].Length-1 ? ChooseIndex + 1 : AllParticle[PageIndex].Length-1;
            PopupList.transform.Find("Label").GetComponent<UILabel>().text = AllParticle[PageIndex][ChooseIndex].name;
            CheckTitleName();
            CheckConservationeffect();
        }
    }
    private void CheckTitleName()
    {
        string temp = AllParticle[PageIndex][ChooseIndex].name;
        // Drops everything from the first "(" on, so "Fire(Clone)" shows as "<< Fire >>". A name
        // with no "(" or one starting with "(" is shown whole.
        int index = temp.IndexOf("(");
        if (index>0)
        {
            curFxName.text = "<< " + temp.Substring(0, index) + " >>";
        }
        else
        {
            curFxName.text = "<< " + temp + " >>";
        }

    }
    //在線上特效 當選擇下一個特效時 刪除原先生成 不然會很亂
    private void CheckConservationeffect()
    {
        // Destroys every tracked instance, then clears the list so no destroyed references are
        // left in it.
        for (int i = 0; i < curFX.Count; i++)
        {
           Destroy(curFX[i]);
        }
        curFX.Clear();
    }
    void InitPopupListItem(GameObject[] FxContent)
    {
        CheckConservationeffect();
        // The grid's first child is the template cloned when more rows are needed.
        GameObject tempPopupList=PopupList.transform.Find("Scroll View/Grid").gameObject;
        GameObject tempItem=tempPopupList.transform.GetChild(0).gameObject;

        int curItemCount=tempPopupList.transform.childCount;

        // Adds just enough clones to make the child count equal FxContent.Length. For example, 3
        // children and 8 effects gives 5 new rows. Otherwise every row is hidden, and the loop
        // below reactivates only the first Length rows.
        if (FxContent.Length>curItemCount)
        {
            for(int i=0;i<FxContent.Length-curItemCount;i++)
            {
                 NGUITools.AddChild(tempPopupList,tempItem);
            }
        }else{
            for (int i=0;i<curItemCount;i++)
            {
                Transform tempItemChild=tempPopupList.transform.GetChild(i);
                tempItemChild.gameObject.SetActive(false);                
            }
        }
        
        
       
       
        //設定內容
        for(int i=0;i<FxContent.Length;i++)
        {

            tempPopupList.transform.GetChild(i).gameObject.SetActive(true);
            // The row name is its index as text, which PopupListItemClick parses back into
            // ChooseIndex.
            tempPopupList.transform.GetChild(i).name=""+i;
            tempPopupList.transform.GetChild(i).Find("Label").GetComponent<UILabel>().text=FxContent[i].name;
        }
        
        //進行Items定位
        PopupList.transform.Find("Scroll View/Grid").GetComponent<UIGrid>().Reposition();
        PopupList.transform.Find("Scroll View").GetComponent<UIScrollView>().ResetPosition();

        // Needs at least one effect on the page, because element 0 is read directly.
        PopupList.transform.Find("Label").GetComponent<UILabel>().text = FxContent[0].name;
        ChooseIndex = 0;

        CheckTitleName();

    }
    //開關Popup了列表
    public void PopupListClick()
    {
        // Flips the open state and shows or hides the scroll view to match.
        if(OnOpenList==true)
        {
            OnOpenList=false;
        }else{
            OnOpenList=true;
        }
        
        PopupList.transform.Find("Scroll View").gameObject.SetActive(OnOpenList);
    }
    //Popup了列表的子項目所綁定的click
    public void PopupListItemClick(GameObject bt)
    {
        // Toggling here closes the list that the item was clicked from.
        PopupListClick();

        // Relies on the index name set in InitPopupListItem.
        ChooseIndex = int.Parse(bt.name);
        PopupList.transform.Find("Label").GetComponent<UILabel>().text = AllParticle[PageIndex][ChooseIndex].name;
    }

    public void ClassListClick()
    {
        if(OnOpenClass==true)
        {
            OnOpenClass=false;
        }else{
            OnOpenClass=true;
        }
        
        ClassList.transform.Find("Scroll View").gameObject.SetActive(OnOpenClass);
    }

    public void ClassListItemClick(GameObject bt){

        ClassListClick ();

        // The clicked item's name must parse to 0, 1 or 2 to index pageName and AllParticle.
        PageIndex = int.Parse(bt.name);
        ClassList.transform.Find("Label").GetComponent<UILabel>().text = pageName[PageIndex];

        // Rebuilds the effect list for the new page, resets ChooseIndex to 0 and destroys the
        // Conservation instances.
        InitPopupListItem (AllParticle [PageIndex]);



    }
}
