/*
 * Finds the scene's free-look camera and Cinemachine brain lazily, searching again once the cached
 * one is destroyed, as after a scene change. Bind points the free look at the team's player and
 * enables it; ReleaseCam disables it. rotation reports the brain's rotation, else the main
 * camera's, else identity.
 */
using Cinemachine;
using UnityEngine;

/// <summary>
/// 场景自由视角摄像机与主角的绑定
/// </summary>
public class CamBinder : Singleton<CamBinder>
{
    private CinemachineFreeLook _vircam;
    private CinemachineBrain _camBrain;

    // 当前场景的自由视角虚拟摄像机(切换场景后重新查找)
    public CinemachineFreeLook vircam
    {
        get
        {
            if (!_vircam)
                _vircam = FindObjectOfType<CinemachineFreeLook>();
            return _vircam;
        }
    }

    public CinemachineBrain camBrain
    {
        get
        {
            if (!_camBrain)
                _camBrain = FindObjectOfType<CinemachineBrain>();
            return _camBrain;
        }
    }

    // 实际画面的朝向
    public Quaternion rotation
    {
        get
        {
            if (camBrain)
                return camBrain.transform.rotation;
            if (Camera.main)
                return Camera.main.transform.rotation;
            return Quaternion.identity;
        }
    }

    // 摄像机跟随当前主角
    public void Bind()
    {
        CinemachineFreeLook vm = vircam;
        Player p = Singleton<Team>.Get.player;
        // Nothing changes unless both a free look and a player exist.
        if (vm && p)
        {
            vm.Follow = p.myTr;
            vm.LookAt = p.bpFocal;
            vm.enabled = true;
        }
    }

    // 释放摄像机, 交给剧情镜头
    public void ReleaseCam()
    {
        if (vircam)
            vircam.enabled = false;
    }
}
