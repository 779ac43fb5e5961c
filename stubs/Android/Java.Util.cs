// Stand-in for Mono.Android's Java.Util.Locale: a language and an optional country.
namespace Java.Util
{
	public sealed class Locale : Java.Lang.Object
	{
		public Locale(string language) : this(language, "")
		{
		}

		public Locale(string language, string country)
		{
			Language = (language ?? "").ToLowerInvariant();
			Country = (country ?? "").ToUpperInvariant();
		}

		public string Language { get; }
		public string Country { get; }

		/// <summary>Like java.util.Locale.toString: "en", "zh_TW".</summary>
		public override string ToString()
		{
			return Country.Length == 0 ? Language : Language + "_" + Country;
		}
	}
}
