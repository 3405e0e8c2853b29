/*
 * Converts between bool or int and BoolEnum; any non-zero int maps to True, only zero maps to
 * False.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TTypes.TDotNetExtended
{
	public class BoolEnumHelper
    {
		public static bool IsTrue(BoolEnum boolEnum)
        {
			return boolEnum == BoolEnum.True;
        }

		public static BoolEnum Parse(bool value)
        {
			return value ? BoolEnum.True : BoolEnum.False;
        }

		public static BoolEnum Parse(int value)
        {
			return value == 0 ? BoolEnum.False : BoolEnum.True;
        }
    }
}
