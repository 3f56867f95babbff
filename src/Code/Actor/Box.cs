/*
 * Hands out a box's configured drops when it is opened and awards experience. Drops are either
 * inserted into the team bag one at a time or scattered on the ground. The global set
 * ResMgr.gevent, keyed by m_EventID, records whether the box has been opened: Start plays the
 * "opened" animation if the ID is already there, and OnOpen returns early in that case. On a first
 * opening OnOpen adds the ID and can notify a parent PlayMakerFSM. Both coroutines walk
 * arrayLength slots, cycling through m_Items and rolling each node's drop chance.
 */
using UnityEngine;
using System.Collections;
using System;

namespace ActionSP
{
		public class Box : MonoBehaviour
		{
				[Tooltip("事件ID")]
				public int m_EventID;
				/// <summary>
				/// When set, the first opening sends "PLAYER_JIAOHU" to a PlayMakerFSM on the
				/// parent transform.
				/// </summary>
				public bool m_NotifyParent;
				[Tooltip("爆到地上")]
				public bool m_bExplode;
				[Tooltip("只爆一个")]
				public bool m_bOnlyOne;
				[Tooltip("物品列表")]
				public Node[] m_Items;
				[Tooltip("经验")]
				public ExpType m_ExpType;
				public float m_Exp;

				[Tooltip("获取物品原因")]
				public Bag.Resean m_Resean = Bag.Resean.开箱子;

				[Serializable]
				public class Node
				{
						[Tooltip("随机数量")]
						public bool randNum = false;
						[Tooltip("掉落的物品")]
						public ItemData idata;
						[Tooltip("掉落数量")]
						public int num;
						[Tooltip("掉落概率")]
						[Range(0, 100)]
						public float flopFactor = 100;

						public bool isFloped {
								// Random.Range with ints returns 0 to 99, so flopFactor 100 always
								// drops and 50 passes on rolls 0 to 50, which is 51 of 100.
								get { return UnityEngine.Random.Range(0, 100) <= flopFactor; }
						}

						public int getNum {
								// Random.Range(1, num + 1) is inclusive of num, so num 3 yields 1,
								// 2 or 3.
								get { return randNum ? UnityEngine.Random.Range(1, num + 1) : num; }
						}
				}

				private void Start()
				{
						if (m_EventID > 0 && ResMgr.gevent.Contains(m_EventID)) {
								var anim = GetComponent<Animation>();
								if (anim)
										anim.Play("opened");
						}
				}

				public void PickUpFail()
				{
						ResMgr.gevent.Add(m_EventID);
				}

				/// <summary>
				/// A negative arrayLength means one pass over m_Items, and larger values wrap by
				/// modulo: 5 slots over 2 items visit 0, 1, 0, 1, 0. Experience is m_Exp *
				/// expFactor truncated to int, passed with the first item's data.
				/// </summary>
				public void OnOpen(int arrayLength, float expFactor, bool autoHide)
				{
						if (m_EventID > 0 && ResMgr.gevent.Contains(m_EventID))
								return;
						if (arrayLength < 0)
								arrayLength = m_Items.Length;
						if (m_bExplode)
								StartCoroutine(Explode(arrayLength, autoHide));
						else
								StartCoroutine(Open(arrayLength, autoHide));
						if (m_Exp > 0)
								Singleton<Team>.Get.AddExp((int)(m_Exp * expFactor), m_ExpType, m_Items [0].idata);
						// Recording the ID here makes any later OnOpen call return at its first
						// check.
						if (m_EventID > 0 && !ResMgr.gevent.Contains(m_EventID)) {
								ResMgr.gevent.Add(m_EventID);
								var parent = transform.parent;
								if (m_NotifyParent && parent) {
										var fsm = parent.GetComponent<PlayMakerFSM>();
										if (fsm)
												fsm.SendEvent("PLAYER_JIAOHU");
								}
						}
				}

				IEnumerator Open(int arrayLength, bool autoHide)
				{
						for (int i = 0; i < arrayLength; i++) {
								// The pause comes between drops only, so the first drop happens in
								// the same frame as OnOpen.
								if (i > 0)
										yield return new WaitForSeconds(0.12f);
								int idx = i % m_Items.Length;
								var n = m_Items [idx];

								if (n.isFloped) {
										Singleton<Team>.Get.bag.Insert(n.idata.ID, n.getNum, m_Resean);
										if (m_bOnlyOne)
												break;
								}
						}
						if (autoHide)
								gameObject.SetActive(false);
				}

				IEnumerator Explode(int arrayLength, bool autoHide)
				{
						for (int i = 0; i < arrayLength; i++) {
								int idx = i % m_Items.Length;
								var n = m_Items [idx];

								if (n.isFloped) {
										BaseFun.Explode(transform.position + new Vector3(0, 0.7f, 0), n.idata, n.getNum);
										if (m_bOnlyOne)
												break;
										// The random pause follows only a successful drop; failed
										// rolls go straight to the next slot.
										yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.2f));
								}
						}
						// Waits one frame before the optional hide.
						yield return null;
						if (autoHide)
								gameObject.SetActive(false);
				}
		}
}
