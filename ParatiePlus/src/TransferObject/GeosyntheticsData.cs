/*
 * Builds a three-level catalogue of geosynthetics from five-string records: type, then
 * manufacturer, then parallel lists of model and ltds strings. Add folds each record into an
 * existing type and manufacturer, matched case-insensitively, or appends new ones. The lookups
 * share selection state. GetManufacturers selects a type by its display text and clears the
 * manufacturer. GetModels and GetLtds(string) then select a manufacturer within that type, and
 * GetLtds() returns the ltds of the last selection. Callers must follow that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.TransferObject
{
    public class GeosyntheticsData
    {
        /// <summary>
        /// Selection state shared by the lookups. Both become null when a type lookup fails, and
        /// the manufacturer is reset whenever a type is selected.
        /// </summary>
        private GeosyntheticsType? CurrentType;
        private GeosyntheticsManufacture? CurrentManufacture;

        public GeosyntheticsData()
        {
            Types = new List<GeosyntheticsType>();
        }

        public List<GeosyntheticsType> Types { get; set; }

        /// <summary>
        /// Matches with CompareTo against ToString(), the name in the default language, so the
        /// argument must be the displayed name. After the loop, i equals Count only when nothing
        /// matched, and then both selections are cleared.
        /// </summary>
        public void SetCurrentType(string type)
        {
            int i;
            for (i = 0; i < Types.Count; i++)
            {
                if (type.CompareTo(Types[i].ToString()) == 0)
                {
                    CurrentType = Types[i];
                    CurrentManufacture = null;
                    break;
                }
            }
            if (i == Types.Count) { CurrentType = null; CurrentManufacture = null; }
        }

        /// <summary>
        /// Selects the type as a side effect, then returns the manufacturer names in insertion
        /// order, or null when the type is unknown.
        /// </summary>
        public List<string>? GetManufacturers(string type)
        {
            SetCurrentType(type);
            if (CurrentType != null)
            {
                List<string> ret = new List<string>();
                for (int i = 0; i < CurrentType.Manufacturers.Count; i++)
                {
                    ret.Add(CurrentType.Manufacturers[i].Name);
                }
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Does nothing when no type is selected, leaving CurrentManufacture as it was. The match
        /// here uses CompareTo, which is case-sensitive, unlike the case-insensitive matching in
        /// Add.
        /// </summary>
        private void SetCurrentManufacture(string manufacture)
        {
            if (CurrentType != null)
            {
                int i;
                for (i = 0; i < CurrentType.Manufacturers.Count; i++)
                {
                    if (manufacture.CompareTo(CurrentType.Manufacturers[i].Name) == 0)
                    {
                        CurrentManufacture = CurrentType.Manufacturers[i];
                        break;
                    }
                }
                if (i == CurrentType.Manufacturers.Count) CurrentManufacture = null;
            }
        }
        public List<string>? GetModels(string manufacture)
        {
            if (CurrentType != null)
            {
                SetCurrentManufacture(manufacture);
                // Returns the manufacturer's own list, not a new one, so a caller that modifies it
                // changes the catalogue.
                if (CurrentManufacture != null) return CurrentManufacture.Models;
            }
            return null;
        }

        public List<string>? GetLtds(string manufacture)
        {
            if (CurrentType != null)
            {
                SetCurrentManufacture(manufacture);
                if (CurrentManufacture != null) return CurrentManufacture.Ltds;
            }
            return null;
        }

        /// <summary>
        /// Reads the previous selection without searching; it stays null until a manufacturer
        /// lookup has succeeded for the current type.
        /// </summary>
        public List<string>? GetLtds()
        {
            if (CurrentType != null && CurrentManufacture != null)
            {
                return CurrentManufacture.Ltds;
            }
            return null;
        }


        /// <summary>
        /// Rejects any record whose length is not five with -1; otherwise returns the index of the
        /// type the record was filed under.
        /// </summary>
        public int Add(string[] data)
        {
            if (data.Length == 5)
            { return Add(data[0], data[1], data[2], data[3], data[4]); }
            return -1;
        }

        /// <summary>
        /// Types are matched on the lower-cased Italian name only. Records typed "Grid" and "grid"
        /// land in one type that keeps the first record's names, and the English name of any later
        /// record is ignored.
        /// </summary>
        public int Add(string type_ita, string type_eng, string manufacture, string model, string ltds)
        {
            string _type_ita = type_ita.ToLower();
            for (int i = 0; i < Types.Count; i++)
            {
                if (_type_ita.CompareTo(Types[i].TypeName[0].ToLower()) == 0)
                {
                    Types[i].Add(manufacture, model, ltds);
                    return i;
                }
            }
            GeosyntheticsType geoTyp = new GeosyntheticsType(type_ita, type_eng);
            geoTyp.Add(manufacture, model, ltds);
            Types.Add(geoTyp);
            return Types.Count - 1;

        }
    }

    /// <summary>
    /// TypeName holds the Italian name at index 0 and the English name at index 1, as the
    /// constructor fills them.
    /// </summary>
    public class GeosyntheticsType
    {
        public List<GeosyntheticsManufacture> Manufacturers { get; set; }
        public string[] TypeName;

        public GeosyntheticsType(string ita, string eng)
        {
            Manufacturers = new List<GeosyntheticsManufacture>();
            TypeName = new string[2];
            TypeName[0] = ita;
            TypeName[1] = eng;
        }

        /// <summary>
        /// Returns null for any language value other than EN and ITA.
        /// </summary>
        public string? Type(ParatiePlus.Util.LanguageEnum value)
        {
            switch (value)
            {
                case ParatiePlus.Util.LanguageEnum.EN: return TypeName[1];
                case ParatiePlus.Util.LanguageEnum.ITA: return TypeName[0];
            }
            return null;
        }

        /// <summary>
        /// The application's default-language key picks the text: "en" gives the English name, "it"
        /// the Italian, and anything else null. With a null name, SetCurrentType cannot match this
        /// type.
        /// </summary>
        public override string ToString()
        {
            var dminfo = ParatiePlus.Util.ServiceLocator.ApplicationService.Setting.DefaultLanguage;
            switch (dminfo.Key)
            {
                case "en": return TypeName[1];
                case "it": return TypeName[0];
            }
            return null;
        }



        /// <summary>
        /// Appends a model and an ltds together for each record, so index k in Models pairs with
        /// index k in Ltds. A repeated model is appended again rather than merged.
        /// </summary>
        public int Add(string manufacture, string model, string ltds)
        {
            string _manufacture = manufacture.ToLower();
            for (int i = 0; i < Manufacturers.Count; i++)
            {
                if (_manufacture.CompareTo(Manufacturers[i].Name.ToLower()) == 0)
                {
                    Manufacturers[i].Models.Add(model);
                    Manufacturers[i].Ltds.Add(ltds);
                    return i;
                }
            }
            GeosyntheticsManufacture geoManu = new GeosyntheticsManufacture(manufacture);
            geoManu.Models.Add(model);
            geoManu.Ltds.Add(ltds);
            Manufacturers.Add(geoManu);
            return Manufacturers.Count - 1;
        }
    }

    public class GeosyntheticsManufacture
    {
        public GeosyntheticsManufacture(string manufacture)
        {
            Name = manufacture;
            Models = new List<string>();
            Ltds = new List<string>();
        }

        public string Name { get; set; }
        public List<string> Models { get; set; }
        public List<string> Ltds { get; set; }
    }
}
