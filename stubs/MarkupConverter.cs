// Stand-in for MarkupConverter (a WPF-based RTF converter; WPF doesn't run here): hands on to RtfPipe.
namespace MarkupConverter
{
	public class MarkupConverter
	{
		public string ConvertRtfToHtml(string rtfText) => RtfPipe.Rtf.ToHtml(rtfText);
	}
}
