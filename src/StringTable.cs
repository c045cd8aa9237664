/*
 * Holds the program's fixed texts in a private dictionary keyed by numeric id: format names and
 * extensions, path separators, item kinds, plan names, progress messages and a finished page.
 * Callers fetch them only through Get.
 */
using System.Collections.Generic;

namespace StringDecoder
{
	// The program's own strings, by id.
	public static class StringTable
	{
		private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
		{
			{ 8830, "PST" }, { 10438, "MSG" }, { 10480, "VCF" }, { 10458, "ICS" },
			{ 10448, "EML" }, { 10426, "MBOX" }, { 10468, "EMLX" }, { 30836, "HTML" },
			{ 30766, ".msg" }, { 30742, ".vcf" }, { 30754, ".ics" }, { 30778, ".eml" },
			{ 30790, ".mbox" }, { 30822, ".emlx" }, { 30848, ".html" },
			{ 30222, "/" }, { 8160, ":" }, { 30240, "\\" }, { 2710, " / " }, { 1772, "_" },
			{ 26084, "contact" }, { 17888, "appointment" }, { 30390, "task" }, { 29984, "stickynote" }, { 30330, "activity" },
			{ 24994, "Full" }, { 18260, "Trial" },
			{ 30486, "Trial version: only the first 30 items of each folder are exported." },
			{ 24818, "Reading folder " }, { 24864, " ..." }, { 30708, "Exporting message " }, { 24932, " : " }, { 30674, "Please wait ..." },
			{ 2392, "\n" }, { 30804, "From - Mon Jan  1 00:00:00 2001" },
			{ 25588, "finished.htm" },
			{ 30862, "<!doctype html><html><head><title>Export finished</title></head><body><h3>Export finished.</h3></body></html>" },
		};

		/// <summary>
		/// Get uses the dictionary indexer, so an id that is not in the table throws
		/// KeyNotFoundException rather than returning null. A duplicate id in the initializer would
		/// throw when the class is first used, so each id has exactly one text.
		/// </summary>
		public static string Get(int id) => strings[id];
	}
}
