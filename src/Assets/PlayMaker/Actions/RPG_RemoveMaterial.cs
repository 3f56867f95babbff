/*
 * Deletes one material slot from the renderer found on the target's mesh child, keeping the order
 * of the remaining slots.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Material)]
	[Tooltip("删除MESH材质")]
	public class RPG_RemoveMaterial : ComponentAction<Renderer>
	{
		[RequiredField]
		[CheckForComponent(typeof(Renderer))]
		public FsmOwnerDefault gameObject;
		

		public  FsmInt materialIndex; 
			
		public override void OnEnter()
		{
			DoSetMaterial();
			Finish();
		}
		
		void DoSetMaterial()
		{			
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			// The renderer is cached from BaseFun.GetMeshChild(go), not from go itself; if no
			// renderer is found, nothing changes.
			if (!UpdateCache(BaseFun.GetMeshChild(go)))
			{
				return;
			}
			
			// An index at or past the slot count is ignored. For example, with three materials and
			// index 1, slots 0 and 2 remain.
			if (materialIndex.Value < renderer.materials.Length)
			{
				// Renderer.materials hands back an array, so the trimmed list has to be assigned
				// back for the removal to take effect.
				List<Material > mats = new List<Material>(renderer.materials);
				mats.RemoveAt(materialIndex.Value);
				renderer.materials = mats.ToArray();
			}
		}
	}
	
}
