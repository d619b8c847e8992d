/*
 * Wraps Enumerate on case-notebook objects with fixed sort orders, drains the resulting enumerator
 * into a list, and formats one property of an entry as a text line. The annotation helpers sort
 * ascending by location, while the case and exhibit helpers sort ascending by name. A caller gets
 * an enumerator, passes it to FillList, then reads each collected entry with StringProperty.
 */
using System;
using System.Collections.Generic;
using PortalObjectsLib;
using System.Reflection;

namespace Minerex.West.Drafting.ComponentIntegration
{
    public class CNBUtilities
    {
        public static ICNBEnumerator GetEnumerator(ICNBCase oCNBCase, ECNBContentType type)
        {
            // eCNBNameSortField has the same value as eCNBTitleSortField, so this order is also
            // the title order.
            return oCNBCase.Enumerate(type, ECNBSortingField.eCNBNameSortField, ECNBSortingDirection.eCNBAscendingSort);
        }

        public static ICNBEnumerator GetSortedEnumerator(ICNBCase oCNBCase, ECNBContentType type, ECNBSortingField field, ECNBSortingDirection direction)
        {
            return oCNBCase.Enumerate(type, field, direction);
        }

        public static ICNBEnumerator GetTranscriptEnumeratorForAnnotations(ICNBTranscript oCNBTranscript, ECNBContentType type)
        {
            // Annotations come back in ascending location order rather than by name.
            return oCNBTranscript.Enumerate(type, ECNBSortingField.eCNBLocationSortField, ECNBSortingDirection.eCNBAscendingSort);
        }

        public static ICNBEnumerator GetTranscriptEnumeratorForExhibits(ICNBTranscript oCNBTranscript, ECNBContentType type)
        {
            return oCNBTranscript.Enumerate(type, ECNBSortingField.eCNBNameSortField, ECNBSortingDirection.eCNBAscendingSort);
        }

        public static ICNBEnumerator GetDocumentEnumeratorForAnnotations(ICNBDocument oCNBDocument, ECNBContentType type)
        {
            return oCNBDocument.Enumerate(type, ECNBSortingField.eCNBLocationSortField, ECNBSortingDirection.eCNBAscendingSort);
        }

        public static ICNBEnumerator GetPleadingEnumeratorForAnnotations(ICNBPleading oCNBPleading, ECNBContentType type)
        {
            return oCNBPleading.Enumerate(type, ECNBSortingField.eCNBLocationSortField, ECNBSortingDirection.eCNBAscendingSort);
        }

        public static ICNBEnumerator GetResearchEnumeratorForAnnotations(ICNBResearch oCNBResearch, ECNBContentType type)
        {
            return oCNBResearch.Enumerate(type, ECNBSortingField.eCNBLocationSortField, ECNBSortingDirection.eCNBAscendingSort);
        }

        public static void FillList(ICNBEnumerator oCNBEnum, ref List<object> entries)
        {
            // Clearing first lets a list be reused, and a null enumerator leaves it empty.
            entries.Clear();
            if (oCNBEnum != null)
            {
                // The first null from Next ends the loop, so a null item can never be stored.
                for (object o = oCNBEnum.Next(); o != null; o = oCNBEnum.Next())
                {
                    entries.Add(o);
                }
            }
        }

        /// <summary>
        /// The getter is looked up on T, not on the entry's runtime type, and is then invoked on
        /// the entry, so the entry must be an instance of T. For example, property "Name" with
        /// value "Smith" gives "Name : Smith\n".
        /// </summary>
        public static string StringProperty<T>(object entry, string property)
        {
            string sRetVal = property + " : ";
            if (entry != null)
            {
                Type type = typeof(T);
                if (type != null)
                {
                    PropertyInfo info = type.GetProperty(property);
                    if (info != null)
                    {
                        MethodInfo getter = info.GetGetMethod();
                        if (getter != null)
                        {
                            // A non-string value becomes null here and adds nothing, giving "Name
                            // : \n".
                            sRetVal += getter.Invoke(entry, null) as string;
                        }
                    }
                }
            }
            return sRetVal + "\n";
        }

    }
}
