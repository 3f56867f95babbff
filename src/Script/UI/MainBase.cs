/*
 * Marks ResMgr.mainIsOpen while the panel is open and wires an optional ReturnButton child to
 * GoBack. Closing clears the flag and refreshes the role panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainBase : EscCloseBase {
    public int backparam { get; set; }

    protected override void OnShow () {
        base.OnShow ();
        ResMgr.mainIsOpen = true;
        Transform tr = transform.Find ("ReturnButton");
        if (tr) {
            tr.GetComponent<Button> ().onClick.AddListener (this.GoBack);
        }
    }

    protected override void OnClose () {
        ResMgr.mainIsOpen = false;
        ResMgr.UI_Role.UpdatePanel ();
        base.OnClose ();
    }

    public override void GoBack () {
        base.GoBack ();
        // After the base back handling, reopens the main UI with backparam.
        ResMgr.UI_MAIN.Show (backparam);
    }
}
