/*
 * Models panel mission campaigns built from master data, plus a FIFO queue of tasks.
 * CreateCampaign reads the detail and completion reward masters and builds a Campaign that holds
 * Raps keyed by rap number, each holding Missions keyed by display order. Every Mission is also
 * indexed by ID in one shared dictionary, so GetMission works across campaigns. SetCurrentRap
 * marks earlier raps done, later ones locked and the current one with a given state.
 * selectedCampaign chooses which campaign GetCurrentCampaign and GetCurrentRap read, and each
 * queued Task carries a rap, a mission ID and an eTask kind.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
	
	public class WorkPanelMissionData {
		
		/// <summary>
		/// キャンペーンID
		/// </summary>
		public enum eCampaignID {
			HOME_DEFAULT	= 1,
		}
		
		/// <summary>
		/// ステート
		/// </summary>
		public enum eState {
			/// <summary>
			/// Rap states come from SetCurrentRap, which makes earlier raps DONE and later ones
			/// LOCK; CreateCampaign starts every mission as OPEN.
			/// </summary>
			OPEN	= 0,
			CLOSE	= 1,
			DONE	= 2,	// コンプリート
			LOCK	= 3,
		}
		
		/// <summary>
		/// タスク
		/// </summary>
		public sealed class Task {
			public enum eTask {
				UI_LOCK,
				UI_UNLOCK,
				PANEL_ANI,			// パネルアニメーション
				SEAT_ANI,			// 座席アニメーション
				TAB_CHANGE,			// タブ変更イベント
				MISSION_REWARD_POPUP,// ミッション完了の報酬表示
				RAP_REWARD_POPUP,	// ラップ完了の報酬表示
				REQ_NEXT,			// 次のラップをリクエスト
				ALL_COMP,			// キャンペーンのミッション全完了
			}
			
			/// <summary>
			/// The constructor is the only writer, since all three properties have private setters,
			/// so a Task cannot change once it is queued.
			/// </summary>
			public Task( int rap, int mission_id, eTask task )
			{
				this.rap		= (ObscuredInt)rap;
				this.mission_id	= (ObscuredInt)mission_id;
				this.task		= task;
			}
			public ObscuredInt	rap			{ get; private set; }
			public ObscuredInt	mission_id	{ get; private set; }
			public eTask		task		{ get; private set; }
		}
		
		/// <summary>
		/// ミッション
		/// </summary>
		public sealed class Mission
		{
			public Mission( MasterPanelMissionDetail.PanelMissionDetail detail )
			{
				this.detail	= detail;
			}
			public MasterPanelMissionDetail.PanelMissionDetail	detail	{ get; private set; }
			public ObscuredInt		campaign_id		{ get{return detail.campaign_id;} }
			public ObscuredInt		id				{ get{return detail.id;} }
			/// <summary>
			/// These are the only mutable members; CreateCampaign sets progress 0 and OPEN, and
			/// nothing in this class changes them afterwards.
			/// </summary>
			public ObscuredInt		progress		{ get; set; }
			public eState			state			{ get; set; }
		}
		
		/// <summary>
		/// ラップ
		/// </summary>
		public sealed class Rap
		{
			/// <summary>
			/// Keyed by disp_order, so missions within one rap need distinct display orders.
			/// </summary>
			private Dictionary<int, Mission> _dicMission	= new Dictionary<int, Mission>();
			
			public Rap( MasterPanelMissionCompReward.PanelMissionCompReward reward )
			{
				this.reward	= reward;
				this.state	= eState.OPEN;
			}
			public MasterPanelMissionCompReward.PanelMissionCompReward	reward					{ get; private set; }
			public eState												state					{ get; set; }
			
			public ObscuredInt			rap						{ get{ return reward.rap; } }
			public ObscuredInt			missionCount			{ get{ return (ObscuredInt)_dicMission.Count; } }
			public Dictionary<int, Mission>.KeyCollection	missionKeys				{ get{ return _dicMission.Keys; } }
			
			public void AddMission( Mission mission )
			{
				try {
					// Dictionary.Add throws on a duplicate key and the exception is swallowed, so
					// the first mission with a given disp_order stays and later ones are silently
					// dropped; a null mission is ignored the same way.
					_dicMission.Add((int)mission.detail.disp_order, mission);
				} catch( Exception ) {
				}
			}
			
			public Mission this[int disp_order]
			{
				// Returns null for an unknown display order instead of throwing.
				get{ return _dicMission.ContainsKey(disp_order) ? _dicMission[disp_order] : null; }
			}
		}
		
		/// <summary>
		/// キャンペーン
		/// </summary>
		public sealed class Campaign
		{
			/// <summary>
			/// Keyed by rap number; being public, it can be changed without going through AddRap.
			/// </summary>
			public Dictionary<int, Rap> _dicRap	= new Dictionary<int, Rap>();
			
			public Campaign( int id ) {
				this.id	= (ObscuredInt)id;
			}
			
			public ObscuredInt	id			{ get; private set; }
			/// <summary>
			/// Changed only by SetCurrentRap and 0 until then, so GetCurrentRap finds nothing
			/// unless a rap numbered 0 exists.
			/// </summary>
			public ObscuredInt	curRap		{ get; private set; }
			public ObscuredString	startDate	{ get; set; }
			public ObscuredString	endDate		{ get; set; }
			
			public ObscuredInt	rapCount	{ get{ return (ObscuredInt)_dicRap.Count; } }
			
			public Dictionary<int, Rap>.KeyCollection	rapKeys	{ get{ return _dicRap.Keys; } }
			
			public void AddRap( Rap rap )
			{
				try {
					// Same swallowed-duplicate rule as AddMission: the first Rap for a rap number
					// wins.
					_dicRap.Add( (int)rap.rap, rap );
				} catch( Exception ) {
				}
			}
			
			public void SetCurrentRap( int rap, eState state )
			{
				curRap			= (ObscuredInt)rap;
				// Example: raps 1, 2 and 3 with SetCurrentRap(2, CLOSE) give 1 DONE, 2 CLOSE and 3
				// LOCK. If the given rap is absent, no rap receives the passed state, but the
				// others are still split into DONE and LOCK.
				foreach( KeyValuePair<int, Rap> pair in _dicRap ) {
					if( pair.Key < rap ) {
						pair.Value.state	= eState.DONE;
					}
					else if( pair.Key > rap ) {
						pair.Value.state	= eState.LOCK;
					}
					else if( pair.Key == rap ) {
						pair.Value.state	= state;
					}
				}
			}
						
			public Rap this[int keyRap]
			{
				// Returns null for an unknown rap number.
				get{ return _dicRap.ContainsKey(keyRap) ? _dicRap[keyRap] : null; }
			}
		}
		
		/// <summary>
		/// Flat index of the missions of every campaign, keyed by mission ID; RemoveCampaign purges
		/// one campaign's entries by campaign_id.
		/// </summary>
		private Dictionary<int, Mission>	_dicMission		= new Dictionary<int, Mission>();
		private Dictionary<int, Campaign>	_dicCampaign	= new Dictionary<int, Campaign>();
		
		/// <summary>
		/// タスクキュー
		/// </summary>
		private Queue<Task> _qTask	= new Queue<Task>();
		
		public WorkPanelMissionData()
		{
		}
		
		/// <summary>
		/// Check this before PopTask or TopAnimeTask, since Queue.Dequeue and Peek throw
		/// InvalidOperationException on an empty queue.
		/// </summary>
		public ObscuredBool	isExistTask	{ get{ return (ObscuredBool)(_qTask.Count > 0); } }
		public ObscuredInt	taskCount	{ get{ return (ObscuredInt)_qTask.Count; } }
		
		public Dictionary<int, Campaign>.KeyCollection	campaignKeys	{ get{ return _dicCampaign.Keys; } }
		public ObscuredInt	selectedCampaign	{ get; set; }
		
		public void			PushTask( int rap, int mission_id, Task.eTask task ) {
			_qTask.Enqueue( new Task( rap, mission_id, task ) );
		}
		public Task			PopTask() {
			return _qTask.Dequeue();
		}
		public Task			TopAnimeTask() {
			return _qTask.Peek();
		}
		public Task[]		GetTaskArray() {
			// Returns a copy in dequeue order and leaves the queue untouched.
			return _qTask.ToArray();
		}
		
		/// <summary>
		/// キャンペーンを削除
		/// </summary>
		private void RemoveCampaign( int campaign_id )
		{
			if( _dicCampaign.ContainsKey( campaign_id ) == true ) {
				// ミッションは削除
				List<int> lstMissionId	= new List<int>();
				// IDs are gathered first and removed in a second loop because removing from a
				// Dictionary while enumerating it throws.
				foreach( KeyValuePair<int, Mission> pair in _dicMission ) {
					if( (int)pair.Value.campaign_id == campaign_id ) {
						lstMissionId.Add( (int)pair.Value.id );
					}
				}
				for( int i = 0; i < lstMissionId.Count; i++ ) {
					_dicMission.Remove( lstMissionId[i] );
				}
				
				// キャンペーンを削除
				_dicCampaign.Remove( campaign_id );
			}
		}
		/// <summary>
		/// キャンペーンを作成
		/// </summary>
		/// <returns>The campaign.</returns>
		/// <param name="campaign_id">campaign_id</param>
		public Campaign CreateCampaign( int campaign_id )
		{
			// Null is returned if anything throws before the campaign is constructed. If a later
			// step throws, the exception is swallowed and the partly filled campaign stays
			// registered and is still returned.
			Campaign campaign_work	= null;
			
			try {
				MasterPanelMissionDetail		mpmd = MasterDataManager.instance.masterPanelMissionDetail;
				MasterPanelMissionCompReward	mpmcr = MasterDataManager.instance.masterPanelMissionCompReward;
				
				// 同じIDがあったらキャンペーンを削除
				RemoveCampaign( campaign_id );
				
				// キャンペーン作成
				campaign_work	= new Campaign( campaign_id );
				_dicCampaign.Add( campaign_id, campaign_work );
				
				// The ordered detail list has one row per mission, so rap numbers repeat; this set
				// ensures each rap is built only once. Example: rows with raps 1, 1 and 2 build
				// rap 1 with all its missions on the first row, skip the second row, and build rap
				// 2 on the third.
				HashSet<int> hsRap	= new HashSet<int>();
				Mission mission;
				Rap rap;
				int m_rap;
				// PanelMissionDetailから同一キャンペーンID且つrap若い順で取ってくる
				foreach( MasterPanelMissionDetail.PanelMissionDetail mpm in mpmd.GetListWithCampaignIdOrderByRapAsc( campaign_id ) ) {
					
					// HashSetに無いrap（初めて出てきたrap）
					if( hsRap.Contains((int)mpm.rap) == false ) {
						hsRap.Add( (int)mpm.rap );
						m_rap	= (int)mpm.rap;
						
						// ラップオブジェクトを作成&追加
						rap	= new Rap( mpmcr.GetWithCampaignIdAndRap( campaign_id, m_rap ) ){state = eState.LOCK};
						// The object initializer has already replaced the OPEN state set by the
						// Rap constructor with LOCK, so every rap starts locked until
						// SetCurrentRap runs.
						campaign_work.AddRap( rap );
						
						// 該当ラップでPanelMissionDetail、disp_order若い順で取ってくる
						foreach( MasterPanelMissionDetail.PanelMissionDetail missionDetail in mpmd.GetListWithCampaignIdAndRapOrderByDispOrderAsc( campaign_id, m_rap ) ) {
							
							// ミッションオブジェクトを作成&ラップに追加
							mission	= new Mission( missionDetail ){
								progress	= 0,
								state		= eState.OPEN,
							};
							// Rap.AddMission drops a duplicate disp_order, while the shared index
							// below uses indexer assignment, which overwrites an existing mission
							// ID instead of throwing.
							rap.AddMission( mission );
							
							// ミッションは共通の辞書にも追加
							_dicMission[ (int)mission.id ]	= mission;
						}
					}
				}
			} catch( Exception ) {
			}
			return campaign_work;
		}

		public Mission GetMission( int mission_id )
		{
			return (_dicMission.ContainsKey( mission_id ) ? _dicMission[ mission_id ] : null);
		}
		public Rap GetRap( int campaign_id, int rap )
		{
			// Campaign's indexer yields null for an unknown rap, so a missing campaign and a
			// missing rap both give null.
			return (_dicCampaign.ContainsKey( campaign_id ) ? _dicCampaign[campaign_id][rap] : null);
		}
		public Rap GetCurrentRap()
		{
			Campaign campaign	= GetCurrentCampaign();
			return campaign != null ? campaign[(int)campaign.curRap] : null;
		}
		public Campaign GetCampaign( int campaign_id )
		{
			return (_dicCampaign.ContainsKey( campaign_id ) ? _dicCampaign[campaign_id] : null);
		}
		public Campaign GetCurrentCampaign()
		{
			// selectedCampaign defaults to 0 and HOME_DEFAULT is 1, so this returns null until
			// selectedCampaign is set to a created campaign's ID, unless a campaign with ID 0
			// exists.
			return GetCampaign( (int)selectedCampaign );
		}
	}
}
