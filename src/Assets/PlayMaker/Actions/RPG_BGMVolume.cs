/*
 * Sets the bgm source volume directly, with no fade and no check that the source exists.
 */
namespace HutongGames.PlayMaker.Actions
{
    public class RPG_BGMVolume : FsmStateAction
    {
        [Tooltip("Set the volume.")]
        [HasFloatSlider(0, 1)]
        public FsmFloat volume = 1f;

        public override void OnEnter()
        {
            ResMgr.soundMgr.bgm.volume = volume.Value;
            Finish();
        }
    }
}
