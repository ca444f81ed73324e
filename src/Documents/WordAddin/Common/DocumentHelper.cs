/*
 * Reads and writes two kinds of per-document storage in a Word document: document variables
 * through the typed Variables collection, and custom document properties through late-bound
 * reflection. GetPropertyValue is the shared reflection helper. SetProperties,
 * ReadDocumentProperty and GetCustomProperties use it to walk the one-based property collection by
 * Count and Item. The two Skip getters build on ReadDocumentProperty and turn the stored text into
 * a bool that defaults to true. Most methods log or swallow errors, so callers get a default value
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;
using ElbeZo_Office_Plugin_Library.Common;
using System.Reflection;

namespace DorveRo.Common
{
    public class DocumentHelper
    {
        /// <summary>
        /// Updates the value of the first variable whose name matches exactly (case-sensitive),
        /// otherwise adds a new variable, and logs any error. Both branches of the Count check end
        /// in Add when there is no match, so an empty collection behaves like one that lacks the
        /// name.
        /// </summary>
        public static void SetVariable(_Document currentWordDoc, string variable, string value)
        {

            if (currentWordDoc != null && currentWordDoc.Variables != null)
            {
                try
                {
                    bool update = false;
                    if (currentWordDoc.Variables.Count > 0)
                    {
                        foreach (Variable v in currentWordDoc.Variables)
                        {
                            if(v.Name == variable)
                            {
                                v.Value = value;
                                update = true;
                                break;
                            }                            
                        }
                        if(!update)
                            currentWordDoc.Variables.Add(variable, value);
                    }
                    else
                        currentWordDoc.Variables.Add(variable, value);
                }
                catch(Exception ex)
                {
                    VPLogger.Error(ex);
                }
            }

        }
        
        /// <summary>
        /// Returns the value text of the first exactly matching variable. It returns null when the
        /// document is null, when no variable has that name, or when enumeration fails; that error
        /// is logged.
        /// </summary>
        public static string GetVariable(_Document currentWordDoc, string variable)
        {
            if (currentWordDoc != null)
            {
                try
                {
                    foreach (Variable v in currentWordDoc.Variables)
                    {
                        if (v.Name == variable)
                        {
                            return v.Value.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    VPLogger.Error(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a property of a COM object by late binding and passes parameters as the property's
        /// index, so (custProps, "Item", 2) reads the second property. Any exception, including one
        /// from a null source, yields null.
        /// </summary>
        public static object GetPropertyValue(object source, string name, params object[] parameters)
        {
            try
            {
                return source.GetType().InvokeMember(name, System.Reflection.BindingFlags.GetProperty, null, source, parameters);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Overwrites an existing custom property's value or, when no property has that name, adds
        /// it as a string property not linked to content. The collection is one-based, so the loop
        /// reads Item(1) through Item(Count); when Count is 0 the loop is skipped and Add runs
        /// directly.
        /// </summary>
        public static void SetProperties(_Document currentWordDoc, string propertyName, string propertyValue)
        {
            if (currentWordDoc != null && currentWordDoc.CustomDocumentProperties != null)
            {
                try
                {
                    object custProps = currentWordDoc.CustomDocumentProperties;
                    Type dProps = custProps.GetType();
                    // Here true means the property still needs adding; it is cleared once an
                    // existing property has been overwritten.
                    bool update = true;
                    int propCount = Convert.ToInt32(GetPropertyValue(custProps, "Count"));
                    for (int p = 1; p <= propCount; p++)
                    {
                        var item = GetPropertyValue(custProps, "Item", p);
                        string Name = GetPropertyValue(item, "Name").ToString();
                        if (Name == propertyName)
                        {
                            item.GetType().InvokeMember("Value",
                        System.Reflection.BindingFlags.SetProperty, null, item, new object[] { propertyValue });
                            update = false;
                            break;
                        }
                    }

                    if (update)
                    {
                        // Add takes its arguments in this order: name, LinkToContent (false), type
                        // (string), value.
                        object[] args = new object[]{
                                propertyName,
                                false,
                                Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString,
                                propertyValue};
                        dProps.InvokeMember("Add",
                            System.Reflection.BindingFlags.InvokeMethod, null, custProps, args);
                    }

                }
                catch(Exception ex)
                {
                    VPLogger.Error(ex);
                }
            }
        }
        /// <summary>
        /// Returns the matching custom property's value as text. It returns an empty string when
        /// the document or its collection is null, when nothing matches, or when an error is
        /// logged.
        /// </summary>
        public static string ReadDocumentProperty(_Document currentWordDoc, string propertyName)
        {
            string PropertyValue = "";
            if (currentWordDoc != null && currentWordDoc.CustomDocumentProperties!=null)
            {
                try
                {
                    object custProps = currentWordDoc.CustomDocumentProperties;                    
                    int propCount = Convert.ToInt32(GetPropertyValue(custProps, "Count"));
                    for (int p = 1; p <= propCount; p++)
                    {
                        var item = GetPropertyValue(custProps, "Item", p);
                        string Name = GetPropertyValue(item,"Name").ToString();
                        if (Name == propertyName)
                        {
                            PropertyValue = item.GetType().InvokeMember("Value",
                                 System.Reflection.BindingFlags.GetProperty, null, item, new object[]{}).ToString();
                            break;
                        }                        
                    }
                }
                catch(Exception ex)
                {
                    VPLogger.Error(ex);
                }
            }
            return PropertyValue;
        }

        /// <summary>
        /// An empty result, from an absent property or a null document, means true. Otherwise
        /// Convert.ToBoolean accepts "true" or "false" in any letter case, and any other text
        /// throws FormatException, which is not caught here.
        /// </summary>
        public static bool GetSkipAllElbeZoEvents(_Document currentWordDoc)
        {
            string ValStr = ReadDocumentProperty(currentWordDoc, "SkipAllElbeZoEvents");
            bool Val = true;
            if (ValStr.Length > 0)
            {
                Val = Convert.ToBoolean(ValStr);
            }
            return Val;
        }
        /// <summary>
        /// Same rules as GetSkipAllElbeZoEvents, applied to a different property name.
        /// </summary>
        public static bool GetSkipContentControlEvents(_Document currentWordDoc)
        {
            string ValStr = ReadDocumentProperty(currentWordDoc, "SkipContentControlEvents");
            bool Val = true;
            if (ValStr.Length > 0)
            {
                Val = Convert.ToBoolean(ValStr);
            }
            return Val;
        }
        /// <summary>
        /// Copies every custom property into a name-to-text map, with a null value stored as an
        /// empty string; for example A=1 and B=null give {A:"1", B:""}. Nothing is caught here, so
        /// a duplicate name makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, string> GetCustomProperties(object customProps)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            string CustomPropValue;
            int propCount = Convert.ToInt32(GetPropertyValue(customProps, "Count"));
            for (int p = 1; p <= propCount; p++)
            {
                var item = GetPropertyValue(customProps, "Item", p);
                var Value = GetPropertyValue(item, "Value");
                string Name = GetPropertyValue(item, "Name").ToString();
                if(Value!=null)
                    CustomPropValue = Value.ToString();
                else
                    CustomPropValue = "";
                dictionary.Add(Name, CustomPropValue);

            }
            return dictionary;
        }
    }
}
