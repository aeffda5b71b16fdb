using UnityEngine;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// The base of every story command. The manager creates a command by its class name, gives
		/// it its place in the story, its name and its arguments, calls OnLoad once when the story
		/// is loaded and ExecCommand when the story reaches it. A command that is done calls
		/// OnCompleteCommand, and the manager runs the next one.
		/// </summary>
		public class Base
		{
			protected string[] _args;		// 引数
			protected int _index;			// ストーリー中の番号
			protected string _name;			// コマンド名(クラス名)

			public Base()
			{

			}


			public void Setup(int index, string name, string[] args)
			{
				_index = index;
				_name = name;
				_args = args;
			}


			public virtual void OnLoad()
			{

			}


			/// <summary>
			/// Does no work of its own and completes at once.
			/// </summary>
			public virtual void ExecCommand()
			{
				OnCompleteCommand();
			}


			/// <summary>
			/// Tells the manager that this command is done. Only the command the story is on moves
			/// it on, so a second call, or a call after a jump, does nothing.
			/// </summary>
			protected virtual void OnCompleteCommand()
			{
				Manager.Instance.CompleteCommand(_index);
			}


			/// <summary>
			/// Asked on a touch while this command holds the touch delegate. True keeps the touch
			/// from turning the page.
			/// </summary>
			public virtual bool OnTouchDelegate()
			{
				return false;
			}

		} //end class Base

	} //end namespace Command

} //end namespace Story
