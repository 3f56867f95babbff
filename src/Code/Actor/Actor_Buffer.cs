/*
 * Keeps an actor's active buffs as runtime entries, each driven by a coroutine that calls the buff
 * data's per-frame hook until its time runs out and then removes the entry through the actor's
 * buffer. AddBuffer either appends a new entry or refreshes an existing one matched by ID or by a
 * shared ID. A shared ID must be registered with AddSharedID before a buff using it can be
 * refreshed that way. Refreshing and removing both end the old run through Destroy, which stops
 * the coroutine and calls the leave hook.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Buffs;

public class BufferBase
{
		protected Actor _owner;
		protected List<BuffRTData> _buffs = new List<BuffRTData>();
		/// <summary>
		/// Registered shared IDs. Duplicates are allowed and RemoveSharedID drops only one
		/// occurrence, so an ID added twice must be removed twice.
		/// </summary>
		protected List<int> _sharedID = new List<int>();

		public System.Action<Actor> funOnAddFinish { get; set; }

		public virtual void Init(Actor a)
		{
				_owner = a;
		}

		public virtual BuffRTData AddBuffer(IBuffData ibuf, float duration, UnityEngine.Object p1 = null, UnityEngine.Object p2 = null)
		{
				BuffRTData ret = null;
				int idx = 0;
				// No-replace buffs always add a separate entry, so the same ID can be active
				// several times at once.
				if (ibuf.m_NoReplace) {
						var buf = new BuffRTData(this, ibuf, duration, _owner, p1, p2);
						_buffs.Add(buf);
						ret = buf;
						if (funOnAddFinish != null)
								funOnAddFinish(_owner);
				} else if ((idx = _buffs.FindIndex(n => n.ID == ibuf.ID)) >= 0) {
						ret = _buffs [idx];
						ret.Refrash(this, ibuf, duration, _owner, p1, p2);
						if (funOnAddFinish != null)
								funOnAddFinish(_owner);
				} else if (ibuf.m_SharedID != 0 && _sharedID.Contains(ibuf.m_SharedID)) {
						// Only reached when the shared ID is registered. If no current buff
						// carries it, nothing is refreshed and null is returned, yet the callback
						// still fires. A buff that matches none of the three branches is not
						// added, and null is returned.
						idx = _buffs.FindIndex(n => n.data.m_SharedID == ibuf.m_SharedID);
						if (idx >= 0) {
								ret = _buffs [idx];
								ret.Refrash(this, ibuf, duration, _owner, p1, p2);
						}
						if (funOnAddFinish != null)
								funOnAddFinish(_owner);
				}
				return ret;
		}

		public void RemoveBuffer(int id)
		{
				// Matches are collected first and removed afterwards, because removing from _buffs
				// inside its own ForEach would throw. Every entry with the ID is removed,
				// including no-replace duplicates.
				List<BuffRTData> ls = new List<BuffRTData>();
				_buffs.ForEach(n => {
						if (n.data.ID == id)
								ls.Add(n);
				});
				ls.ForEach(n => {
						_buffs.Remove(n);
						n.Destroy();
				});
				ls.Clear();
		}

		/// <summary>
		/// Returns the first entry with the ID, or null if none matches.
		/// </summary>
		public BuffRTData BuffRunTimeData(int id)
		{
				foreach (var n in _buffs) {
						if (n.ID == id)
								return n;
				}
				return null;
		}

		public bool ContainBuffer(IBuffData ibuf)
		{
				return _buffs.Exists(n => n.ID == ibuf.ID);
		}

		public void AddSharedID(int id)
		{
				_sharedID.Add(id);
		}

		public void RemoveSharedID(int id)
		{
				_sharedID.Remove(id);
		}

		public bool ContainSharedID(int id)
		{
				return _sharedID.Contains(id);
		}

		public void RemoveBufferBySharedID(int sharedID)
		{
				List<BuffRTData> ls = new List<BuffRTData>();
				_buffs.ForEach(n => {
						if (n.data.m_SharedID == sharedID)
								ls.Add(n);
				});
				ls.ForEach(n => {
						_buffs.Remove(n);
						n.Destroy();
				});
				ls.Clear();
		}

		public virtual void AddSState(DBuffState ss)
		{

		}

		public virtual void RemoveSState(DBuffState ss)
		{
				
		}

		public virtual bool ContainSState(DBuffState ss)
		{
				return false;
		}

		public class BuffRTData
		{
				private IBuffData _data;
				private float _duration;
				/// <summary>
				/// Seconds elapsed in the current run, compared with _duration to end it.
				/// </summary>
				private float _count;
				private float _refcount;
				private Coroutine _c;
				private Actor _actor;

				public BuffRTData(BufferBase bb, IBuffData data, float duration, Actor a, UnityEngine.Object p1, UnityEngine.Object p2)
				{
						Refrash(bb, data, duration, a, p1, p2);
				}

				public int ID {
						get { return _data.ID; }
				}

				public BufferBase mgr { get; private set; }

				public bool flag { get; set; }

				public UnityEngine.Object param1 { get; set; }

				public UnityEngine.Object param2 { get; set; }

				public object paramRT { get; set; }

				public IBuffData data { get { return _data; } }

				public float duration { get { return _duration; } }

				public float count { get { return _count; } }

				public void SetCount(float v)
				{
						_count = v;
				}

				public float refcount { get { return _refcount; } set { _refcount = value; } }

				private List<GameObject> _effs = new List<GameObject>();

				public List<GameObject> effs { get { return _effs; } }

				public void Refrash(BufferBase bb, IBuffData data, float duration, Actor a, UnityEngine.Object p1, UnityEngine.Object p2)
				{
						// Ends any previous run first: it stops the old coroutine and calls
						// OnLeave on the old data, so a refresh restarts timing from zero instead
						// of running two coroutines for one entry.
						Destroy();
						mgr = bb;
						_data = data;
						_duration = duration;
						_count = 0;
						_refcount = 0;
						_actor = a;
						param1 = p1;
						param2 = p2;
						data.OnEntry(a, this);
						_c = Singleton<CoroutineMgr>.Get.StartCoroutine(_Delay());
				}

				IEnumerator _Delay()
				{
						// A negative duration runs until the data or the actor is gone. With a
						// duration of 3 at about 60 frames per second, the loop runs roughly 180
						// frames.
						while (_duration < 0 || _count < _duration) {
								if (_data && _actor) {
										_count += Time.deltaTime;
										_data.OnPerFrame(_actor, this);
										yield return null;
								} else {
										break;
								}
						}
						// Makes one more per-frame call after the timer expires, then removes the
						// entry by ID, which calls Destroy.
						if (_data && _actor) {
								_data.OnPerFrame(_actor, this);
								_actor.m_Buffer.RemoveBuffer(_data.ID);
						}
				}

				public void Destroy()
				{
						if (null != _actor && _c != null)
								Singleton<CoroutineMgr>.Get.StopCoroutine(_c);
						if (_data && _actor)
								_data.OnLeave(_actor, this);
						_actor = null;
						_data = null;
				}
		}
}
