/*
 * Declares the skin types and the four lanes; None sits one past Max, at 5.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap
{
	public enum SkinType {Base, Seaform, Diablo, Panccolo, Ninja, Scorpipan, Adblocker, SuperSalmon, SusHi};
	public enum Lanes { TopRight = 0, BottomRight = 1, TopLeft = 2, BottomLeft = 3, Max = 4, None = Max + 1 };
}
