/*
 * Lets the user browse particle prefabs loaded from the Resources folder Particles and spawn them
 * by clicking a plane. Awake fills an NGUI popup list with the prefabs. ChooseIndex picks which
 * prefab a left click on the object named Plane instantiates; the list, the mouse wheel or the
 * arrow keys change it.
 */
using UnityEngine;

public class ParticleViewr : MonoBehaviour 
{
	public GameObject[] AllParticles;
	GameObject PopupList;
	bool OnOpenList;
	int ChooseIndex;
	UILabel curFxName;
	public GameObject Cam;

	void Awake()
	 {
		 PopupList=GameObject.Find("UI Root/PopupList");
		 curFxName=GameObject.Find("UI Root/name").GetComponent<UILabel>();
		 Object[] temp=Resources.LoadAll("Particles");
		 AllParticles=new GameObject[temp.Length];
		for(int i=0;i<temp.Length;i++)
		{
			AllParticles[i]=(GameObject)temp[i];
		}
		InitPopupListItem(AllParticles);
		EventDelegate.Add(PopupList.GetComponent<UIButton>().onClick, PopupListClick);
		CheckTitleName();
	 }

	void Update () 
	 {
		 if(Input.GetMouseButton(1))
		 	Cam.transform.Rotate(0,Input.GetAxis("Mouse X")*2,0);
 
		if(Input.GetMouseButtonDown(0))
		{
			
			RaycastHit hit;
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray,out hit))
			{
				if(hit.transform.name=="Plane")
				{
					GameObject temp=Instantiate(AllParticles[ChooseIndex],hit.point,Quaternion.identity)as GameObject;
					// Prefabs whose name has 0 as its second character get an FXMove if they lack
					// one, so they travel forward after spawning.
					string flag=AllParticles[ChooseIndex].name.Substring(1,1);

					if(flag=="0"&&temp.GetComponent<FXMove>()==null)
					{
						temp.AddComponent<FXMove>();

					}
					temp.SetActive(true);
					temp.transform.Rotate(0,Random.Range(0,360),0);

					// Every spawn ends up with UseRelease set, but the timeout of 3 is set only
					// when DestroySelf is added here, so a prefab's own timeout is kept.
					if(temp.GetComponent<DestroySelf>()==null)
					{
						DestroySelf destroy=temp.AddComponent<DestroySelf>();
						destroy.UseRelease=true;
						destroy.timeout=3;
					}
					temp.GetComponent<DestroySelf>().UseRelease=true;
				}
			}
			

		}
		if(Input.GetAxis("Mouse ScrollWheel")>0||Input.GetKeyDown("up"))
		{
			// Wheel up or the up arrow moves to the previous effect and down moves to the next,
			// clamped to the list; with 4 effects, index 3 stays 3 on scrolling down.
			ChooseIndex=ChooseIndex>=1?ChooseIndex-1:0;
			PopupList.transform.Find("Label").GetComponent<UILabel>().text=AllParticles[ChooseIndex].name;
			CheckTitleName();
		}
		else if(Input.GetAxis("Mouse ScrollWheel")<0||Input.GetKeyDown("down"))
		{
			ChooseIndex=ChooseIndex<AllParticles.Length-1?ChooseIndex+1:AllParticles.Length-1;
			PopupList.transform.Find("Label").GetComponent<UILabel>().text=AllParticles[ChooseIndex].name;
			CheckTitleName();
		}
	}


void CheckTitleName()
{
	string flag=AllParticles[ChooseIndex].name;
	curFxName.text="<< "+flag+" >>";
}
	public void PopupListClick()
	{
		if(OnOpenList)
			OnOpenList=false;
		else
			OnOpenList=true;	
		PopupList.transform.Find("Scroll View").gameObject.SetActive(OnOpenList);	
	}

	/// <summary>
	/// The grid's first row serves as a template. With 8 effects and 5 rows, 3 copies are added;
	/// with 5 effects and 8 rows, all rows are hidden and the first 5 reshown. There must be at
	/// least one row and one effect.
	/// </summary>
	void InitPopupListItem(GameObject[] FxContent)//为下拉菜单添加数据
	{
		GameObject Grid=PopupList.transform.Find("Scroll View/Grid").gameObject;
		GameObject Item=Grid.transform.GetChild(0).gameObject;
		int count=Grid.transform.childCount;
		if(FxContent.Length>count)
		{
			for(int i=0;i<FxContent.Length-count;i++)
			{
				NGUITools.AddChild(Grid,Item);
			}
		}
		else
		{
			for(int i=0;i<count;i++)
			{
				Transform temp=Grid.transform.GetChild(i);
				temp.gameObject.SetActive(false);
			}
		}
		for(int i=0;i<FxContent.Length;i++)
		{
			Grid.transform.GetChild(i).gameObject.SetActive(true);
			// Row names hold their index so PopupListItemClick can parse it back into ChooseIndex.
			Grid.transform.GetChild(i).name=i.ToString();
			Grid.transform.GetChild(i).Find("Label").GetComponent<UILabel>().text=FxContent[i].name;
		}
		PopupList.transform.Find("Scroll View/Grid").GetComponent<UIGrid>().Reposition();
		PopupList.transform.Find("Scroll View").GetComponent<UIScrollView>().ResetPosition();
		PopupList.transform.Find("Label").GetComponent<UILabel>().text=FxContent[0].name;
	}
	public void PopupListItemClick(GameObject bt)
	{
		PopupListClick();
		ChooseIndex=int.Parse(bt.name);
		PopupList.transform.Find("Label").GetComponent<UILabel>().text=AllParticles[ChooseIndex].name;
		CheckTitleName();
	}
}
