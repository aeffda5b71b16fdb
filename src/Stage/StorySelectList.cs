/*
 * Declares a callback that receives a selected index and its title string.
 */
namespace Stage 
{
	public delegate void CallBackSelect(int index, string title);
}
