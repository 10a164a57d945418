/*
 * Converts design assumption properties between the model type and this transfer type, and adds a
 * text view of the numeric Value for user input. CreateTO, CreateMO and Clone copy the scalar
 * fields and rebuild a non-null ListViewModuleAvailable as a new list, so source and copy do not
 * share it. The list helpers map element by element in order. ValueText parses lenient user text
 * through TryParseUserDouble and writes Value only when parsing succeeds. EqualsByContent compares
 * every field, including the view-module list.
 */
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ParatiePlus.TransferObject
{
    public class DesignAssumptionPropertyTO : DesignAssumptionProperty
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignAssumptionPropertyTO));

        /// <summary>
        /// Reads Value formatted in the current culture. On write, text that TryParseUserDouble
        /// rejects is only logged as a warning and Value keeps its previous number, so a bad entry
        /// raises no exception here.
        /// </summary>
        public string ValueText
        {
            get => Value.ToString(CultureInfo.CurrentCulture);
            set
            {
                if (TryParseUserDouble(value, CultureInfo.CurrentCulture, out var parsedValue))
                {
                    Value = parsedValue;
                    return;
                }

                logger.Warn($"Invalid numeric input '{value}' for property '{Name}'.");
            }
        }

        /// <summary>
        /// Parses numbers typed with either '.' or ',' as the decimal mark. Whichever of the two
        /// characters occurs last is taken as the decimal mark, every other non-digit is dropped,
        /// and the rebuilt string is parsed in the given culture. Returns false, with value 0, for
        /// null, blank or digit-free input.
        /// </summary>
        private static bool TryParseUserDouble(string input, CultureInfo culture, out double value)
        {
            value = 0;

            if (string.IsNullOrWhiteSpace(input))
            {
                return false;
            }

            string text = input.Trim();

            // Removes inner spaces and no-break spaces, so grouped input such as "1 234,5" becomes
            // "1234,5".
            text = text.Replace(" ", "").Replace("\u00A0", "");

            bool isNegative = false;

            // Only one leading sign is consumed; any later '+' or '-' falls into the non-digit
            // case below and is dropped.
            if (text.StartsWith("+"))
            {
                text = text.Substring(1);
            }
            else if (text.StartsWith("-"))
            {
                isNegative = true;
                text = text.Substring(1);
            }

            // Example: in "1.234,5" lastDot is 1 and lastComma is 5, so ',' is the decimal mark;
            // in "1,234.5" it is '.'. With neither character present, the mark stays null and
            // every non-digit is discarded.
            int lastDot = text.LastIndexOf('.');
            int lastComma = text.LastIndexOf(',');

            char? possibleDecimalSeparator = null;
            if (lastDot >= 0 || lastComma >= 0)
            {
                possibleDecimalSeparator = (lastDot > lastComma) ? '.' : ',';
            }

            string nfDecimal = culture.NumberFormat.NumberDecimalSeparator;

            bool foundDecimalSeparator = false;
            var sb = new StringBuilder(text.Length);

            foreach (char c in text)
            {
                if (char.IsDigit(c))
                {
                    sb.Append(c);
                }
                else
                {
                    // Only the first occurrence of the chosen character becomes the culture's
                    // decimal separator and later ones are dropped. So "1.234,5" rebuilds as 1234,
                    // then the separator, then 5, giving 1234.5. Letters, such as an exponent 'e',
                    // are dropped too.
                    if (!foundDecimalSeparator && possibleDecimalSeparator.HasValue && c == possibleDecimalSeparator.Value)
                    {
                        sb.Append(nfDecimal);
                        foundDecimalSeparator = true;
                    }
                }
            }

            // Nothing was kept, for example for "-" or "abc", so there is no number to parse.
            if (sb.Length == 0)
                return false;

            string finalNumber = isNegative ? "-" + sb.ToString() : sb.ToString();

            // NumberStyles.Float accepts the leading '-' added above and the culture's decimal
            // separator written into the string; no grouping separator remains at this point.
            return double.TryParse(
                finalNumber,
                NumberStyles.Float,
                culture,
                out value);
        }

        /// <summary>
        /// Constructor with parameter.
        /// </summary>
        /// <param name="id">ID of DesignAssumptionProperty</param>

        public DesignAssumptionPropertyTO(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Create the transfert object from a modelobject
        /// ModelObject => TransfertObject
        /// </summary>
        /// <param name="modelObject">the modelObject</param>
        /// <returns>the transfert object</returns>
        public static DesignAssumptionPropertyTO CreateTO(DesignAssumptionProperty modelObject)
        {
            var TO = new DesignAssumptionPropertyTO(modelObject.Id)
            {
                Label = modelObject.Label,
                Name = modelObject.Name,
                Value = modelObject.Value,
                Type = modelObject.Type,
                Symbol = modelObject.Symbol,
                NotYetUsed = modelObject.NotYetUsed
            };
            // Builds a new list rather than assigning the reference, so edits to the transfer
            // object's modules do not reach the model's list. A null source list leaves the
            // target's list unassigned.
            if (modelObject.ListViewModuleAvailable != null)
            {
                TO.ListViewModuleAvailable = new List<DesignAssumptionPropertyViewModuleEnum>();
                foreach (var mo in modelObject.ListViewModuleAvailable)
                {
                    TO.ListViewModuleAvailable.Add(mo);
                }
            }
            return TO;
        }

        /// <summary>
        /// Create the modelobject from a transfert object
        /// TransfertObject => MO
        /// </summary>
        /// <param name="transferObject">the transfer over the wire object</param>
        /// <returns>the model object</returns>
        public static DesignAssumptionProperty CreateMO(DesignAssumptionPropertyTO transferObject)
        {
            var MO = new DesignAssumptionProperty(transferObject.Id)
            {
                Label = transferObject.Label,
                Name = transferObject.Name,
                Value = transferObject.Value,
                Type = transferObject.Type,
                Symbol = transferObject.Symbol,
                NotYetUsed = transferObject.NotYetUsed
            };
            if (transferObject.ListViewModuleAvailable != null)
            {
                MO.ListViewModuleAvailable = new List<DesignAssumptionPropertyViewModuleEnum>();
                foreach (var to in transferObject.ListViewModuleAvailable)
                {
                    MO.ListViewModuleAvailable.Add(to);
                }
            }
            return MO;
        }

        public static DesignAssumptionPropertyTO Clone(DesignAssumptionPropertyTO original)
        {
            // Unlike CreateTO and CreateMO, the clone gets a fresh Id from GuidGenerator. As a
            // result, EqualsByContent against the original returns false on the Id check even when
            // every other field matches.
            var cloned = new DesignAssumptionPropertyTO(GuidGenerator.GenerateNewGuid())
            {
                Label = original.Label,
                Name = original.Name,
                Value = original.Value,
                Type = original.Type,
                Symbol = original.Symbol,
                NotYetUsed = original.NotYetUsed
            };
            if (original.ListViewModuleAvailable != null)
            {
                cloned.ListViewModuleAvailable = new List<DesignAssumptionPropertyViewModuleEnum>();
                foreach (var mo in original.ListViewModuleAvailable)
                {
                    cloned.ListViewModuleAvailable.Add(mo);
                }
            }

            return cloned;
        }

        /// <summary>
        /// Create a DesignAssumptionProperty list from a DesignAssumptionProperty transfer object list.
        /// </summary>
        /// <param name="transferObjectList">the DesignAssumptionProperty transfer object list</param>
        /// <returns>the DesignAssumptionProperty list</returns>
        public static List<DesignAssumptionProperty> CreateMOList(List<DesignAssumptionPropertyTO> transferObjectList)
        {
            // A null input maps to null and an empty list to an empty list; element order is
            // preserved.
            if (transferObjectList == null)
            {
                return null;
            }
            var resultList = new List<DesignAssumptionProperty>();
            foreach (var to in transferObjectList)
            {
                resultList.Add(CreateMO(to));
            }
            return resultList;
        }

        /// <summary>
        /// Create a DesignAssumptionPropertyTO list from a DesignAssumptionProperty list.
        /// </summary>
        /// <param name="modelObjects">the DesignAssumptionProperty list</param>
        /// <returns>the DesignAssumptionPropertyTO list</returns>
        public static List<DesignAssumptionPropertyTO> CreateTOList(List<DesignAssumptionProperty> modelObjects)
        {
            if (modelObjects == null)
            {
                return null;
            }
            var resultList = new List<DesignAssumptionPropertyTO>();
            foreach (var modelObject in modelObjects)
            {
                resultList.Add(CreateTO(modelObject));
            }
            return resultList;
        }


        public bool EqualsByContent(DesignAssumptionPropertyTO otherObject)
        {            
            if (otherObject == null)
            {
                return false;
            }            

            // Fields are checked in turn and the first difference returns false. Value uses exact
            // double equality, so values differing only in the last bit are unequal. ValueText is
            // not compared because it is derived from Value.
            if (this.Id != otherObject.Id)
                return false;

            if (this.Label != otherObject.Label)
                return false;

            if (this.Name != otherObject.Name)
                return false;

            if (this.Value != otherObject.Value)
                return false;

            if (this.Type != otherObject.Type)  
                return false;
            
            if (this.Symbol != otherObject.Symbol)
                return false;

            if (this.NotYetUsed != otherObject.NotYetUsed)
                return false;
 
            if (!ContentListComparer.AreEqualByContents(
                    this.ListViewModuleAvailable,
                    otherObject.ListViewModuleAvailable))
                return false;

            return true;
        }
    }
}
