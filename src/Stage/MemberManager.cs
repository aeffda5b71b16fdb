/*
 * Creates the four member-screen managers and initializes them when the scene starts. Awake
 * destroys any component that is not the registered singleton, so only one copy runs CreateManager
 * and Init in Start. CreateManager has to run before Init, because Init calls methods on the
 * fields it fills.
 */
using UnityEngine;
using System.Collections.Generic;	//	<<-List<>使用の為 必要

namespace Stage
{
public class MemberManager : SingletonMonoBehaviour<MemberManager>
{
    void Awake()
    {
        // A second MemberManager component removes itself and stops, leaving the existing instance
        // in charge.
        if (this != SingletonMonoBehaviour<MemberManager>.instance)
        {
            Destroy(this);
            return;
        }
    }

	private MemberTrainingManager _memberTrainingManager;
	private MemberEvolutionManager _memberEvolutionManager;
	private MemberListManager _memberListManager;
	private MemberTextureManager _memberTextureManager;

	/// <summary>
	/// Creation comes first because Init dereferences the fields that CreateManager assigns.
	/// </summary>
	void Start()
	{
		CreateManager();
		Init();
	}
    
    //**********************************************
    //* 生成
    //**********************************************
    private void CreateManager()
	{
		// 毎回createしたほうがよさそう
		_memberTrainingManager = MemberTrainingManager.CreateInstance();
		_memberEvolutionManager = MemberEvolutionManager.CreateInstance ();
		_memberListManager = MemberListManager.CreateInstance ();
		_memberTextureManager = MemberTextureManager.CreateInstance ();
	}
	
	/// <summary>
	/// Calls SafeInstance on each of the four manager types in the same order as CreateManager.
	/// </summary>
	private void SafeManager()
	{
		MemberSingleton<MemberTrainingManager>.SafeInstance();
		MemberSingleton<MemberEvolutionManager>.SafeInstance ();
		MemberSingleton<MemberListManager>.SafeInstance ();
		MemberSingleton<MemberTextureManager>.SafeInstance ();
	}
	
	//**********************************************
	//* 初期化
	//**********************************************
	private void Init()
	{
		// For the list manager this uses the default storage id of 0.
		_memberTrainingManager.Init();
		_memberEvolutionManager.Init ();
		_memberListManager.Init ();
		_memberTextureManager.Init ();
	}

	//**********************************************
	//* 生成
	//**********************************************
	private void Create()
	{
		// Calls Create on each manager in the same order used by Init.
		_memberTrainingManager.Create();
		_memberEvolutionManager.Create ();
		_memberListManager.Create ();
		_memberTextureManager.Create ();
	}
}

}
