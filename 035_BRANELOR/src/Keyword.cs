using System;
using System.Collections.Generic;
using System.Linq;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.PreKey;

/// <summary>
/// Placeholder keyword.
/// </summary>
internal sealed class PlaceholderKeyword
	: Keyword
{
	/// <summary>
	/// default constructor.
	/// </summary>
	public PlaceholderKeyword()
		: base("WEIRDY")
	{
	}
}

internal static class Flags
{
	public static bool IsInteractive()
	{
		return true;
	}

	public static bool IsDebugOutputEnabled()
	{
		return false;
	}

	public static bool IsTraceEnabled()
	{
		return false;
	}

	public static bool IsProfiling()
	{
		return false;
	}

	public static int GetDefaultValue()
	{
		int					result = 0;
		System.Int32.TryParse("-1", out result);
		return result;
	}
}

/// <summary>
/// This class exists so that we can manage the cloning of Error Keywords properly.
/// </summary>
internal sealed class KeywordSet
	: KeywordSectionBase
{
	/// <summary>
	/// A secondary constructor for base.
	/// </summary>
    internal KeywordSet(string content) : base(content) { }
	/// <summary>
	/// The default constructor.
	/// </summary>
	public KeywordSet():base("ERROR")
	{
	}

	/// <summary>
	/// Create a stand alone clone of this keyword and its contents.
	/// </summary>
    public KeywordSet Clone()
	{
		// The new set gets copies of each keyword's lines, not the same keyword objects, so
		// changes to the clone leave the original untouched.
		KeywordSet result = new KeywordSet();
		result.sectionName = this.sectionName;
		foreach(Keyword item in this.keywords)
		{
			result.AddKeywordRow(item.GetLines().ToList());
		}
		return result;
	}
}

/// <summary>
/// This class represents the Start Time keyword.
/// </summary>
internal sealed class ScoreKeyword
	: Keyword
{
	private double _value;

	/// <summary>
	/// The default constructor.
	/// </summary>
	public ScoreKeyword():base("STARTTIME")
	{
		_value = 0;
	}

	/// <summary>
	/// Attach the storage and refresh the value.
	/// </summary>
	internal override void AttachStorage(KeywordStorage value)
	{
		base.AttachStorage(value);
		if (value is KeywordStorage)
		{
			ChangeValue();
		}
	}

	/// <summary>
	/// Take the value from the first line after the header that holds a "VALUE" entry.
	/// </summary>
	private void ChangeValue()
	{
		if (this.BoundStorage == null) { return; }

		// Index 0 is the header line, so a list of one line leaves the value at 0.
		var lineStorages = BoundStorage.GetMatchedLineList(); // Line Storages
		var dict = new Dictionary<string, KeywordEntryStorage>();
		_value = 0;

		if (lineStorages.Count == 1)
			return;
		for (int i = 1; i < lineStorages.Count; ++i)
		{
			var entriesInLine = lineStorages[i].Content;
			foreach (var entry in entriesInLine)
			{
				var key = entry.EntrySyntax.Name;
				// Entries are keyed by syntax name; within a line a later entry with the same name
				// replaces an earlier one.
				dict[key] = entry;
			}
            // The first line after the header holding a VALUE entry wins; the entries are cleared
            // before each next line.
            if (dict.ContainsKey("VALUE"))
			{
				var result = dict.ItemOrDefault("VALUE");
				if (result == null)
					return;
				if (result.EvaluatedValueAsFloat.HasValue)  // .EvaluatedValueAsFloat is a double!
					_value = (float) result.EvaluatedValueAsFloat.Value; // this causes some loss of significance
				return;
			}
			dict.Clear();
		}
	}

	/// <summary>
	/// The interface to get the _value
	/// </summary>
	internal double GetLastValue()
	{
		return _value;
	}
}

internal sealed class ResultKeyword
	: Keyword
{
	public ResultKeyword()
		: base("GROUND")
	{

	}

	internal void AddPointEntry(int tableNo, int xAxisN, int yAxisN)
	{
		var value = string.Format(DecodeCache.DecodeString(-1542700004), tableNo, xAxisN, yAxisN);
		this.Lines.Add(value);
	}


	internal void AddDetailedEntry(int tableNo, int xAxisN, int yAxisN, double? hoo, double? ho, double? Cd, double? g, double? roo, double? ToC)
	{
		var value = string.Format(DecodeCache.DecodeString(-1542700629), tableNo, xAxisN, yAxisN,
			(hoo.HasValue ? hoo.Value.ToStringStandard() : string.Empty),
			(ho.HasValue ? ho.Value.ToStringStandard() : string.Empty),
			(Cd.HasValue ? Cd.Value.ToStringStandard() : string.Empty),
			(g.HasValue ? g.Value.ToStringStandard() : string.Empty),
			(roo.HasValue ? roo.Value.ToStringStandard() : string.Empty),
			(ToC.HasValue ? ToC.Value.ToStringStandard() : string.Empty));
		this.Lines.Add(value);
	}

	internal void AddIndexedEntry(int tableNo, int xAxisN, int? freezingPipeFluidCondition)
	{
		// A missing condition is written as 1.
		var value = string.Format(DecodeCache.DecodeString(-1542699785), tableNo, xAxisN, (freezingPipeFluidCondition.HasValue ? freezingPipeFluidCondition.Value : 1));
		this.Lines.Add(value);
	}
}
