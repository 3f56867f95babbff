/*
 * Runs the team panel, with a role-attribute page and a biography page in a SlidPageGroup, plus a
 * SwitchRoleView that cycles through roles. OnSwitchRole passes each chosen role to both views and
 * shows the input tips for the visible page and role kind. On the role page, submit on a Friend
 * toggles it between resting and being the team's active friend, then refreshes the view.
 */
using UnityEngine;

public class UIF_MainTeamPanel : MainBase 
{
    public Transform m_RoleView;
    public Transform m_BiographyView;

    public Transform m_PlayerTip;
    public Transform m_FriendTip;
    public Transform m_BiographyTip;

    SwitchRoleView      _srView;
    SlidPageGroup       _pages;

    Role _role;

    RoleAttrView       _roleView = new RoleAttrView();
    BiographyView   _bioView = new BiographyView();

    void Awake()
    {
        var tr = transform;

        _roleView.Init(m_RoleView);
        _bioView.Init(m_BiographyView);

        _pages = tr.Find("Pages").GetComponent<SlidPageGroup>();
        _pages.Init(0);

        _srView = SwitchRoleView.Get(tr.Find("Roles"));
    }

    void OnSwitchRole(Role r)
    {
        _role = r;
        _roleView.SetData(r);
        _bioView.SetData(r);

        // The player and friend tips show only on the role page, and exactly one of them shows,
        // depending on whether r is a Player.
        m_PlayerTip.gameObject.SetActive(m_RoleView.gameObject.activeInHierarchy && r is Player);
        m_FriendTip.gameObject.SetActive(m_RoleView.gameObject.activeInHierarchy && !(r is Player));
        // Tip slot 2 names the action that submit will take. It shows the first label if r is the
        // current friend and the second otherwise.
        m_FriendTip.GetComponent<AutoTips>().SetTip(2, r == Singleton<Team>.Get.friend ? "休息" : "出战");

        m_BiographyTip.gameObject.SetActive(!m_RoleView.gameObject.activeInHierarchy);
    }

    void OnPageSelected(PageButton p)
    {
        // The role view is redrawn on every page change so it reflects team changes made while
        // another page was shown.
        _roleView.Refrash();
    }

    public override void OnSelectPre()
    {
        // Role switching is limited to the role page.
        if(m_RoleView.gameObject.activeInHierarchy)
            _srView.OnPreRole();
    }

    public override void OnSelectNext()
    {
        if(m_RoleView.gameObject.activeInHierarchy)
            _srView.OnNextRole();
    }

    public override void OnPageUp()
    {
        _pages.OnPageUp(); 
    }

    public override void OnPageDown()
    {
        _pages.OnPageDown();
    }

    public override void Show()
    {
        backparam = 0;
        base.Show();
    }

    public override void OnSubmit()
    {
        if (m_RoleView.gameObject.activeInHierarchy && _role is Friend)
        {
            Friend f = _role as Friend;

            // If f is already the active friend it is rested. Otherwise it replaces the active
            // friend.
            if (f == Singleton<Team>.Get.friend)
            {
                Singleton<Team>.Get.Rest(f);
                _roleView.Refrash();
            }
            else
            {
                Singleton<Team>.Get.SwitchFriend(f);
                _roleView.Refrash();
            }
        }
    }
}
