/*
 * Shows a dialogue choice menu with up to three options, taken from child nodes Menu1 through
 * Menu3. Show fills and enables one slot for each option and binds each button to its slot index.
 * Clicking a button or pressing OK or interact on the selected slot runs the callback at that
 * index, then destroys the menu. onClicks needs an entry for each shown option; a null entry just
 * closes the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIF_TalkMenu : MonoBehaviour {
	Transform[] _menu = new Transform[3];

	Transform _headImg;
	Transform _name;
	System.Action[] _pFuns;

	void Awake() {
		Transform trans = transform;

		_headImg = trans.Find("Head");
		_name = trans.Find("Name");

		for(int i=0; i<_menu.Length; ++i) {
			_menu[i] = trans.Find("Menu"+(i+1));
		}
	}

	public void Show(string actname, Sprite imagehead, bool bImgReverse, string[] menu, System.Action[] onClicks) {
		// With more options than slots, the menu logs an error and stays unfilled.
		if(menu.Length > _menu.Length) {
			Debug.LogError("超过最多支持选项个数"+_menu.Length, gameObject);
			return;
		}

		_pFuns = onClicks;

		_name.GetComponent<Text>().text = actname;
		_headImg.GetComponent<Image>().sprite = imagehead;
		_headImg.localRotation = Quaternion.AngleAxis((bImgReverse ? 180 : 0), Vector3.up);

		for(int i=0; i<_menu.Length; ++i) {
			Transform menuTr = _menu[i];
			if(i < menu.Length) {
				menuTr.gameObject.SetActive(true);
				Button btn = menuTr.GetComponent<Button>();
				btn.GetComponent<Text>().text = menu[i];
				// Binds the slot index as bindData, which OnDragButtonClicked reads back as the
				// callback index.
				CheckButton.Get(btn, i);
			}else {
				menuTr.gameObject.SetActive(false);
			}
		}

		BaseFun.SetActiveGO(_menu[0].gameObject);
	}

	void OnDragButtonClicked(CheckButton p) {
		OnClick((int)p.bindData);
	}
	
	void Update() {
		var gm = BaseFun.GetActiveGO();
		for(int i=0; i<_menu.Length; ++i){
			if(gm == _menu[i].gameObject) {
				if(Input.GetButtonDown("OK") || Input.GetButtonDown("交互")) {
					OnClick(i);
				}
				return;
			}
		}

		// If selection has drifted off every slot, it is forced back to the first one.
		BaseFun.SetActiveGO(_menu[0].gameObject);
	}

	void OnClick(int idx) {
		System.Action fun = _pFuns[idx];
		if(fun != null) {
			fun();
		}

		// Disabling the component stops Update from firing a second choice before the destroy
		// takes effect.
		enabled = false;
		Destroy(gameObject);
	}
}
