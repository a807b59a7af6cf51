/*
 * A static array of language-region codes, with "en" listed twice.
 */
using System;


namespace Velterel.Model
{
	public class LocalizationIso
	{
		public static string[] Codes = new String[]
		{
			"en",
			"en-GB",
			"en",
			"fr",
			"de",
			"it",
			"pt-BR",
			"es",
			"es-419",
		};
	}
}
