/*
 * Joins the talk texts for each listed id into one string, one per line, skipping ids that
 * CsvMgr.talks lacks.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New"), Tooltip("获取字符串")]
	public class RPG_GetString : FsmStateAction
	{
		[RequiredField, Tooltip("字符串IDs")] public FsmInt[] ids;
		
		[Tooltip("内容")] [UIHint(UIHint.Variable)]
		public FsmString content;


		public override void OnEnter()
		{
			content.Value = String.Empty;
			foreach (var id in ids)
			{
				if (CsvMgr.talks.ContainsKey(id.Value))
				{
					content.Value += (CsvMgr.talks[id.Value].content + "\n");
				}
			}
			var str = content.Value;
			// Each kept entry adds a trailing newline, which is cut off here. For example, texts A
			// and B give A, newline, B. With no matches the result stays empty.
			if (str.Length > 0)
			{
				content.Value = str.Substring(0, str.Length - 1);
			}

			Finish();
		}

	}
}
