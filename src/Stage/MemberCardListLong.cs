/*
 * Empty subclass that inherits all card grid behavior from MemberCardListBase unchanged.
 */
using UnityEngine;

namespace Stage
{
    public class MemberCardListLong : MemberCardListBase
    {
	}
}
