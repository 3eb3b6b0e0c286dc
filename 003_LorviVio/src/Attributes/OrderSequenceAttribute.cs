/*
 * Declares marker attributes that tag enum fields with an order, a bit position, an icon URI or an
 * icon name, plus a static helper that reads them back by reflection. The single-value lookups
 * find the public field whose name equals value.ToString() and read the attribute from it. When
 * the field or attribute is missing, or reflection throws, they fall back to a default.
 * EnumGetOrderedValues instead scans all public static fields of TEnum and returns their values
 * sorted by a key taken from each field's attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LorviVio.Attributes
{
    public class OrderSequenceAttribute : Attribute
    {
        public int Order;

        public OrderSequenceAttribute(int i)
        {
            Order = i;
        }
    }

    public class BitmaskPosition : Attribute
    {
        public int Order;

        public BitmaskPosition(int i)
        {
            Order = i;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class IconUri : System.Attribute
    {
        public string Uri { get; }

        public IconUri(string symbol)
        {
            Uri = symbol;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    internal class IconName : System.Attribute
    {
        public string Name { get; }

        public IconName(string symbol)
        {
            Name = symbol;
        }
    }

    public static class AttributeGetter
    {
        /// <summary>
        /// Returns 0 both for an explicit Order of 0 and for a missing attribute, so the two cases
        /// look the same. A value with no single named member (a combination or an undefined
        /// number) has a ToString() that matches no field, so GetField returns null and the result
        /// is 0.
        /// </summary>
        public static int OrderSequenceAttribute(System.Enum value)
        {
            try
            {
                var attribute = value.GetType().GetField(value.ToString())?.GetCustomAttribute<OrderSequenceAttribute>(true);

                 return attribute?.Order ?? default;
            }
            catch
            {
                return default;
            }

        }

        public static IEnumerable<TEnum> EnumGetOrderedValues<TEnum, TAttribute>(this Type enumType,
            Func<TAttribute, IComparable> valueExtractor) where TAttribute : Attribute
        {
            var fields = typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static);
            var tupleArray = new List<Tuple<IComparable, TEnum>>();
            foreach (var f in fields)
            {
                // Fields without the attribute are skipped. A field carrying more than one
                // TAttribute makes SingleOrDefault throw, and nothing here catches that.
                if (f.GetCustomAttributes(typeof(TAttribute), false).SingleOrDefault() is TAttribute attr)
                {
                    tupleArray.Add(new Tuple<IComparable, TEnum>(valueExtractor(attr), (TEnum)f.GetValue(null)!));
                }
            }
            // Keys are compared through IComparable; for example, keys 3, 1, 2 on fields A, B, C
            // return B, C, A.
            return tupleArray.OrderBy(x => x.Item1).Select(x => x.Item2).ToList();
        }

        public static string GetLanguageTagAttribute(Enum value)
        {
            try
            {
                var attribute = value.GetType().GetField(value.ToString())?.GetCustomAttribute<Enums.LanguageTag>(true);


                // Falls back to "en" when no field matches, the field has no tag attribute, the
                // tag is null, or reflection throws.
                return attribute?.Tag ?? "en";
            }
            catch
            {
                return "en";
            }


        }

        public static string GetIconUriAttribute(System.Enum value)
        {
            try
            {
                var attribute = value.GetType().GetField(value.ToString())?.GetCustomAttribute<IconUri>(true);


                // Returns an empty string rather than null when no IconUri is found or reflection
                // throws.
                return attribute?.Uri ?? "";
            }
            catch (Exception)
            {
                return "";
            }


        }
    }
}
