/*
 * Drives a popup for selling some quantity of one item. ShowSale loads the item and opens the
 * panel. The buttons keep saleAmount between 1 and the owned amount, and OnConfirm deletes that
 * many through ItemManager before hiding the panel.
 */
using UnityEngine;

public class SalePanel : MonoBehaviour {
	public ItemUnit currentUnit;
	
	private UILabel _price ;
	private UILabel _name ;
	private UILabel _amount ;
	
	private ItemSlot _itemSlot ;
	
	int max ;
	int saleAmount ;
	int min = 1 ;
	
	/// <summary>
	/// Must run before ShowSale, which uses the item slot and the labels found here.
	/// </summary>
	public void Wake()
	{
		//ItemSlotの初期化
		_itemSlot = NGUITools.AddChild(transform.Find("Item").gameObject,ItemManager.Inst._ItemInstCopy).GetComponent<ItemSlot>();
		_itemSlot.transform.localPosition = Vector3.zero;
		
		_price = transform.Find("Price").GetComponent<UILabel>();
		_name =  transform.Find("Name").GetComponent<UILabel>();
		_amount = transform.Find("Counter/Amount").GetComponent<UILabel>();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	public void ShowSale(uint uid){
		ItemUnit item = GameMain.Inst.ItemPack[uid];
		
		currentUnit = item;
		
		
		gameObject.SetActive(true);
		
		_itemSlot.Init(item,ItemSlot.ItemSlotType.Normal);
		_name.text = item.Name;
		_amount.text = "1";
		
		min = 1 ;
		max = item.Amount;
		
		saleAmount = min;
	}
	
	#region 各ボタンChanged
	public void OnAdd(){
		// Steps stop at max, the owned amount; OnLess stops at 1.
		saleAmount = (saleAmount < max) ? ++saleAmount : max;
		_amount.text = saleAmount.ToString();
	}
	
	public void OnLess(){
		saleAmount = (saleAmount > 1) ? --saleAmount : 1;
		_amount.text = saleAmount.ToString();
	}
	
	public void OnMax(){
		saleAmount = max;
		_amount.text = saleAmount.ToString();
	}
	#endregion
	
	public void OnConfirm(){
		ItemManager.Inst.DeleteItem(currentUnit.Uid,(byte)saleAmount);
		ItemManager.Inst.RefreshCurrentPage();
		
		
		Close();
	}
	
	public void OnCancel(){
		Close();
	}
	
	private void Close(){
		gameObject.SetActive(false);
		// With currentUnit cleared, OnConfirm needs a new ShowSale before it can run again.
		currentUnit = null;
	}
}
