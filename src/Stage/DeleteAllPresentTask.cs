/*
 * Task subclass with no API type, parameters or Parse override; its Update is empty.
 */
namespace Stage
{
	public class DeleteAllPresentTask : BaseTask
	{
		void Update()
		{

		}
	}
}
