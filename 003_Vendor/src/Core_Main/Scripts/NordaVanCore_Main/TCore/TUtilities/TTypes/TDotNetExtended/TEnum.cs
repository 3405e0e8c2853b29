/*
 * Turns enum values into member names, with a flags variant that lists every defined member
 * sharing a bit with the value.
 */
using System;

namespace NordaVan.TCore.TUtilities.TTypes.TDotNetExtended
{

	public class EnumHelper{

		public static string EnumToString(System.Enum enumValue){
			return enumValue.ToString ();
		}

		/// <summary>
		/// Returns a marker string for a non-enum T rather than throwing.
		/// </summary>
		public static string EnumToString<T>(T enumValue) 
		{
			var enumType = typeof (T);

			if (!enumType.IsEnum) {
				return "[not an enum]";
			}

			return System.Enum.GetName (enumType, enumValue);
		}


		/// <summary>
		/// With A=1, B=2, C=4, input 5 gives "[A, C]" and input 0 gives "[]"; a zero-valued member
		/// is never listed because its AND is always 0.
		/// </summary>
		public static string EnumFlagsToString<T>(T enumValue)
			where T : IConvertible // Enum base class isn't allowed, but, it is an IConvertible
		{
			var enumType = typeof (T);

			if (!enumType.IsEnum) {
				return "[not an enum]";
			}

			string outgoing = ""; 

			string[] stringValues = System.Enum.GetNames (enumType);
			Array enumValues = System.Enum.GetValues (enumType);

			//abort if indexed properties mismatch
			if(stringValues.Length == enumValues.Length){
				for (int i = 0; i < enumValues.Length; i++) {

					int singleEnumValCompare = (int) enumValues.GetValue (i);
					int enumValueAsInt = enumValue.ToInt32 (null);

					if( (singleEnumValCompare & enumValueAsInt) != 0 ){
						outgoing += (outgoing.Length == 0 ? "" : ", ") + stringValues [i];
					}
				}
			}

			return "[" + outgoing + "]";
		}

	}

}
