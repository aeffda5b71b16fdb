/*
 * Request body carrying the serial of the card to evolve.
 */
using UnityEngine;

namespace Stage
{
	public class MemberEvolutionTaskParam : BaseParam
	{
		public int base_serial_id;
	}
}
