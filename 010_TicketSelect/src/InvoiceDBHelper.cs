/*
 * Builds query text piece by piece in one shared StringBuilder, with table names, field pairs and
 * format strings all fetched by index from StringResources. The constructor loads the field maps
 * and registers four of them under table names. SetTable clears the buffer and writes the field
 * list and table part for a registered name. Each condition setter then appends one formatted
 * piece, passing its string inputs through EscapeSql. GetSQL cuts the last three characters and
 * returns the text, so the expected order is SetTable, any setters, then a single GetSQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
namespace TicketSelect
{
	public class InvoiceDBHelper
	{
		/// <summary>
		/// Maps a table name to the key/value pairs that SetTable formats into the query; it is
		/// filled only through InitTable.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> _tableFieldMap;

		/// <summary>
		/// The one buffer that every Set method appends to and GetSQL trims, so one instance builds
		/// one query at a time.
		/// </summary>
		private StringBuilder _sql;

		/// <summary>
		/// This dictionary and the next three hold a table's pairs: the key goes to format slot {0}
		/// and the value to slot {1} in SetTable.
		/// </summary>
		private Dictionary<string, string> _firstTableFields;

		private Dictionary<string, string> _secondTableFields;

		private Dictionary<string, string> _thirdTableFields;

		private Dictionary<string, string> _fourthTableFields;

		private Dictionary<string, string> _fifthTableFields;

		public InvoiceDBHelper()
		{
			// Runs before any StringResources.Get call below, so every lookup in this constructor
			// comes after it.
			RuntimeInitializer.Instance.Initialize();
			_tableFieldMap = new Dictionary<string, Dictionary<string, string>>();
			_sql = new StringBuilder();
			// A collection initializer calls Add, which throws ArgumentException on a repeated
			// key, so two indices that resolve to the same text would make the constructor fail.
			_firstTableFields = new Dictionary<string, string>
			{
				{
					StringResources.Instance.Get(2060),
					StringResources.Instance.Get(382)
				},
				{
					StringResources.Instance.Get(2080),
					StringResources.Instance.Get(1148)
				},
				{
					StringResources.Instance.Get(2108),
					StringResources.Instance.Get(736)
				},
				{
					StringResources.Instance.Get(2128),
					StringResources.Instance.Get(1160)
				},
				{
					StringResources.Instance.Get(2162),
					StringResources.Instance.Get(1282)
				},
				{
					StringResources.Instance.Get(2192),
					StringResources.Instance.Get(2228)
				},
				{
					StringResources.Instance.Get(2240),
					StringResources.Instance.Get(1674)
				},
				{
					StringResources.Instance.Get(2276),
					StringResources.Instance.Get(1690)
				},
				{
					StringResources.Instance.Get(2320),
					StringResources.Instance.Get(668)
				},
				{
					StringResources.Instance.Get(2340),
					StringResources.Instance.Get(796)
				},
				{
					StringResources.Instance.Get(2362),
					StringResources.Instance.Get(918)
				},
				{
					StringResources.Instance.Get(2382),
					StringResources.Instance.Get(840)
				},
				{
					StringResources.Instance.Get(2404),
					StringResources.Instance.Get(866)
				},
				{
					StringResources.Instance.Get(2450),
					StringResources.Instance.Get(1304)
				},
				{
					StringResources.Instance.Get(2468),
					StringResources.Instance.Get(1706)
				},
				{
					StringResources.Instance.Get(2492),
					StringResources.Instance.Get(1716)
				},
				{
					StringResources.Instance.Get(2528),
					StringResources.Instance.Get(1726)
				},
				{
					StringResources.Instance.Get(2556),
					StringResources.Instance.Get(558)
				}
			};
			_secondTableFields = new Dictionary<string, string>
			{
				{
					StringResources.Instance.Get(2060),
					StringResources.Instance.Get(382)
				},
				{
					StringResources.Instance.Get(2080),
					StringResources.Instance.Get(1148)
				},
				{
					StringResources.Instance.Get(2108),
					StringResources.Instance.Get(736)
				},
				{
					StringResources.Instance.Get(2128),
					StringResources.Instance.Get(1160)
				},
				{
					StringResources.Instance.Get(2320),
					StringResources.Instance.Get(668)
				},
				{
					StringResources.Instance.Get(2582),
					StringResources.Instance.Get(1294)
				},
				{
					StringResources.Instance.Get(2608),
					StringResources.Instance.Get(1736)
				},
				{
					StringResources.Instance.Get(2640),
					StringResources.Instance.Get(2660)
				},
				{
					StringResources.Instance.Get(2670),
					StringResources.Instance.Get(1750)
				},
				{
					StringResources.Instance.Get(2696),
					StringResources.Instance.Get(2724)
				},
				{
					StringResources.Instance.Get(2734),
					StringResources.Instance.Get(1764)
				},
				{
					StringResources.Instance.Get(2768),
					StringResources.Instance.Get(2792)
				},
				{
					StringResources.Instance.Get(2816),
					StringResources.Instance.Get(2840)
				},
				{
					StringResources.Instance.Get(2856),
					StringResources.Instance.Get(2884)
				},
				{
					StringResources.Instance.Get(2896),
					StringResources.Instance.Get(2932)
				},
				{
					StringResources.Instance.Get(2340),
					StringResources.Instance.Get(796)
				},
				{
					StringResources.Instance.Get(2362),
					StringResources.Instance.Get(918)
				},
				{
					StringResources.Instance.Get(2382),
					StringResources.Instance.Get(840)
				},
				{
					StringResources.Instance.Get(2404),
					StringResources.Instance.Get(866)
				},
				{
					StringResources.Instance.Get(2450),
					StringResources.Instance.Get(1304)
				},
				{
					StringResources.Instance.Get(2468),
					StringResources.Instance.Get(1706)
				},
				{
					StringResources.Instance.Get(2556),
					StringResources.Instance.Get(558)
				}
			};
			_thirdTableFields = new Dictionary<string, string>
			{
				{
					StringResources.Instance.Get(2060),
					StringResources.Instance.Get(382)
				},
				{
					StringResources.Instance.Get(2080),
					StringResources.Instance.Get(1148)
				},
				{
					StringResources.Instance.Get(2108),
					StringResources.Instance.Get(736)
				},
				{
					StringResources.Instance.Get(2128),
					StringResources.Instance.Get(1160)
				},
				{
					StringResources.Instance.Get(2162),
					StringResources.Instance.Get(1282)
				},
				{
					StringResources.Instance.Get(2192),
					StringResources.Instance.Get(2228)
				},
				{
					StringResources.Instance.Get(2240),
					StringResources.Instance.Get(2944)
				},
				{
					StringResources.Instance.Get(2956),
					StringResources.Instance.Get(2994)
				},
				{
					StringResources.Instance.Get(2276),
					StringResources.Instance.Get(1690)
				},
				{
					StringResources.Instance.Get(2320),
					StringResources.Instance.Get(668)
				},
				{
					StringResources.Instance.Get(2340),
					StringResources.Instance.Get(796)
				},
				{
					StringResources.Instance.Get(2362),
					StringResources.Instance.Get(918)
				},
				{
					StringResources.Instance.Get(2382),
					StringResources.Instance.Get(840)
				},
				{
					StringResources.Instance.Get(2404),
					StringResources.Instance.Get(866)
				},
				{
					StringResources.Instance.Get(2450),
					StringResources.Instance.Get(1304)
				},
				{
					StringResources.Instance.Get(2468),
					StringResources.Instance.Get(1706)
				},
				{
					StringResources.Instance.Get(2556),
					StringResources.Instance.Get(558)
				}
			};
			_fourthTableFields = new Dictionary<string, string>
			{
				{
					StringResources.Instance.Get(2060),
					StringResources.Instance.Get(382)
				},
				{
					StringResources.Instance.Get(2080),
					StringResources.Instance.Get(1148)
				},
				{
					StringResources.Instance.Get(2108),
					StringResources.Instance.Get(736)
				},
				{
					StringResources.Instance.Get(3006),
					StringResources.Instance.Get(1184)
				},
				{
					StringResources.Instance.Get(3032),
					StringResources.Instance.Get(3072)
				},
				{
					StringResources.Instance.Get(3086),
					StringResources.Instance.Get(1258)
				},
				{
					StringResources.Instance.Get(3110),
					StringResources.Instance.Get(3140)
				},
				{
					StringResources.Instance.Get(3152),
					StringResources.Instance.Get(3176)
				},
				{
					StringResources.Instance.Get(3188),
					StringResources.Instance.Get(3200)
				},
				{
					StringResources.Instance.Get(2362),
					StringResources.Instance.Get(720)
				},
				{
					StringResources.Instance.Get(3212),
					StringResources.Instance.Get(728)
				},
				{
					StringResources.Instance.Get(3224),
					StringResources.Instance.Get(770)
				},
				{
					StringResources.Instance.Get(3252),
					StringResources.Instance.Get(918)
				},
				{
					StringResources.Instance.Get(3270),
					StringResources.Instance.Get(822)
				},
				{
					StringResources.Instance.Get(3294),
					StringResources.Instance.Get(596)
				},
				{
					StringResources.Instance.Get(2320),
					StringResources.Instance.Get(668)
				}
			};
			_fifthTableFields = new Dictionary<string, string>
			{
				{
					StringResources.Instance.Get(2060),
					StringResources.Instance.Get(382)
				},
				{
					StringResources.Instance.Get(2080),
					StringResources.Instance.Get(1148)
				},
				{
					StringResources.Instance.Get(2108),
					StringResources.Instance.Get(736)
				},
				{
					StringResources.Instance.Get(3006),
					StringResources.Instance.Get(1184)
				},
				{
					StringResources.Instance.Get(3086),
					StringResources.Instance.Get(1258)
				},
				{
					StringResources.Instance.Get(3110),
					StringResources.Instance.Get(3140)
				},
				{
					StringResources.Instance.Get(3152),
					StringResources.Instance.Get(3176)
				},
				{
					StringResources.Instance.Get(3188),
					StringResources.Instance.Get(3328)
				},
				{
					StringResources.Instance.Get(2362),
					StringResources.Instance.Get(720)
				},
				{
					StringResources.Instance.Get(3212),
					StringResources.Instance.Get(728)
				},
				{
					StringResources.Instance.Get(3224),
					StringResources.Instance.Get(3340)
				},
				{
					StringResources.Instance.Get(3252),
					StringResources.Instance.Get(918)
				},
				{
					StringResources.Instance.Get(3270),
					StringResources.Instance.Get(3358)
				},
				{
					StringResources.Instance.Get(3294),
					StringResources.Instance.Get(596)
				},
				{
					StringResources.Instance.Get(3376),
					StringResources.Instance.Get(3406)
				},
				{
					StringResources.Instance.Get(2320),
					StringResources.Instance.Get(626)
				}
			};
			// Four maps are registered here. Because InitTable assigns through the indexer, a
			// second name that resolves to the same text would replace the earlier entry rather
			// than throw.
			InitTable(StringResources.Instance.Get(3416), _firstTableFields);
			InitTable(StringResources.Instance.Get(3442), _secondTableFields);
			InitTable(StringResources.Instance.Get(3472), _thirdTableFields);
			InitTable(StringResources.Instance.Get(3502), _fourthTableFields);
		}

		/// <summary>
		/// Stores the dictionary reference itself, so later changes to that dictionary show up in
		/// SetTable. Calling this again with an existing name replaces its map.
		/// </summary>
		public void InitTable(string tableName, Dictionary<string, string> fields)
		{
			_tableFieldMap[tableName] = fields;
		}

		/// <summary>
		/// Empties the buffer without choosing a table. SetTable already clears on its own, so this
		/// is only needed to drop a partly built query.
		/// </summary>
		public void ClearSQL()
		{
			_sql.Clear();
		}

		/// <summary>
		/// Starts a new query. The buffer is cleared first, so even when the name is unknown and
		/// the ArgumentException is thrown, the previous text is gone.
		/// </summary>
		public void SetTable(string tableName)
		{
			_sql.Clear();
			if (!_tableFieldMap.Keys.Contains(tableName))
			{
				throw new ArgumentException(StringResources.Instance.Get(3554));
			}
			_sql.Append(StringResources.Instance.Get(3578));
			// Each key/value pair is written through the same format, in the dictionary's
			// enumeration order.
			foreach (string current in _tableFieldMap[tableName].Keys)
			{
				_sql.AppendFormat(StringResources.Instance.Get(3596), current, _tableFieldMap[tableName][current]);
			}
			// Drops the final character, which was produced by the last pair's formatted text. If
			// the map had no pairs, the character would come from the opening text instead.
			_sql.Remove(_sql.Length - 1, 1);
			// The table name fills slot {0} of the closing format. It is the same string that
			// passed the Contains check above.
			_sql.AppendFormat(StringResources.Instance.Get(3626), tableName);
		}

		public void SetDate(string startDate, string endDate)
		{
			// Both bounds are escaped. A null bound becomes null, and AppendFormat writes null as
			// an empty string.
			_sql.AppendFormat(StringResources.Instance.Get(3660), EscapeSql(startDate), EscapeSql(endDate));
		}

		public void SetInvoiceType(string invType)
		{
			_sql.AppendFormat(StringResources.Instance.Get(3734), EscapeSql(invType));
		}

		/// <summary>
		/// The argument order puts propertyName in slot {0} and the escaped sign in slot {1}.
		/// </summary>
		public void SetPosNeg(string sign, string propertyName)
		{
			_sql.AppendFormat(StringResources.Instance.Get(3784), propertyName, EscapeSql(sign));
		}

		public void SetCancelSign(int cancelSign)
		{
			// An int needs no escaping and is formatted with the current culture.
			_sql.AppendFormat(StringResources.Instance.Get(3820), cancelSign);
		}

		public void SetCustomerName(string customersName)
		{
			// Both null and "" throw ArgumentNullException.
			if (string.IsNullOrEmpty(customersName))
			{
				throw new ArgumentNullException();
			}
			// Splitting is on commas only, with no trimming or removal of empty parts. "A, B"
			// gives "A" and " B", and "A,,B" gives three parts, one of them empty.
			string[] array = customersName.Split(new char[]
			{
				','
			});
			_sql.Append(StringResources.Instance.Get(3872));
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				string str = array2[i];
				_sql.AppendFormat(StringResources.Instance.Get(3880), EscapeSql(str));
			}
			// Cuts the last three characters of the final formatted name before the closing text
			// is appended. For "A,B", two entries are written and the tail of the second one is
			// removed.
			_sql.Remove(_sql.Length - 3, 3);
			_sql.Append(StringResources.Instance.Get(3926));
		}

		public void SetInvoiceCode(string start, string end)
		{
			// The start and end values are escaped separately and fill slots {0} and {1}.
			_sql.AppendFormat(StringResources.Instance.Get(3940), EscapeSql(start), EscapeSql(end));
		}

		public void SetRemark(string remark)
		{
			_sql.AppendFormat(StringResources.Instance.Get(4022), EscapeSql(remark));
		}

		public string GetSQL()
		{
			// Removes the last three characters and mutates the buffer, so each further call cuts
			// three more. If the buffer holds fewer than three characters, StringBuilder.Remove
			// throws ArgumentOutOfRangeException.
			_sql.Remove(_sql.Length - 3, 3);
			return _sql.ToString();
		}

		/// <summary>
		/// Doubles each single quote, so "O'Brien" becomes "O''Brien". Null passes through as null.
		/// </summary>
		internal static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
