/*
 * Makes a copy of a DataMatrix of convergence results in which every cell is a trimmed string. The
 * words YES, NO, FAILURE and ABORTED are shortened to Y, N, F and A. Any value that is not a
 * DataMatrix is returned as it is. Input and output are both logged, and conversion only goes one
 * way.
 */
using ParatiePlus.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
	/// <summary>
	/// Converts YES/NO/FAILURE/ABORTED values to Y/N/F/A (needed for AnalysisConvergencePanel)
	/// </summary>
	public class AnalysisConvergenceConverter : IValueConverter
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnalysisConvergenceConverter));
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object dmTmp = value;

			// Only a DataMatrix is rewritten: a new matrix with new row arrays is built, so the
			// bound source keeps its full words.
			if (value is DataMatrix originalDM)
			{
				dmTmp = new DataMatrix();
				(dmTmp as DataMatrix).Rows = new List<object[]>();
				foreach (object[] dmRow in originalDM.Rows)
				{
					object[] s = new object[dmRow.Length];
					int count = 0;
					// count is the cell index in the output row, which has the same length as the
					// source row.
					foreach (object o in dmRow)
					{
						// Matching uses the trimmed text and is case-sensitive, so " NO " becomes
						// "N" but "yes" falls through to the else branch.
						if (o.ToString().Trim() == "YES")
						{
							s[count] = "Y";
						}
						else if (o.ToString().Trim() == "NO")
						{
							s[count] = "N";
						}
						else if (o.ToString().Trim() == "FAILURE")
						{
							s[count] = "F";
						}
						else if (o.ToString().Trim() == "ABORTED")
						{
							s[count] = "A";
						}
						else
						{
							// Any other cell, numbers included, becomes its trimmed string.
							s[count] = o.ToString().Trim();
						}
						count++;
					}
					(dmTmp as DataMatrix).Rows.Add(s);
				}
				(dmTmp as DataMatrix).Columns = (value as DataMatrix).Columns;
			}

			logger.Debug("AnalysisConvergenceConverter from:" + value + " to:" + dmTmp);
			return dmTmp;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new Exception("Dont convert back");
		}
	}
}
