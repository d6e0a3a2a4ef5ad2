/*
 * Provides eager, loop-based versions of common query operations over IEnumerable. These are plain
 * static methods without the this modifier, so they are called through the class name and do not
 * clash with the System.Linq extension methods. Each result is built in one pass and returned as a
 * concrete list, dictionary or value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dortatia
{
    public static partial class IEnumeratorExtensions
    {
        /// <summary>
        /// 找出集合数值最大值
        /// </summary>
        public static double Max<TSource>(IEnumerable<TSource> value, Func<TSource, double> selector)
        {
            // Starts at double.MinValue, so an empty sequence returns double.MinValue rather than
            // throwing. A NaN from the selector makes the result NaN.
            double result = double.MinValue;
            foreach (var item in value)
            {
                result = Math.Max(result, selector(item));
            }
            return result;
        }

        /// <summary>
        /// 找出集合数值最小值
        /// </summary>
        public static double Min<TSource>(IEnumerable<TSource> value, Func<TSource, double> selector)
        {
            // An empty sequence returns double.MaxValue; the starting value mirrors Max.
            double result = double.MaxValue;
            foreach (var item in value)
            {
                result = Math.Min(result, selector(item));
            }
            return result;
        }

        /// <summary>
        /// 设置集合排序方式(使用用排序树法):数据集默认关键字唯一,若重复则抛出异常
        /// </summary>
        public static List<TSource> OrderBy<TSource, TKey>(IEnumerable<TSource> value, Func<TSource, TKey> selector, IComparer<TKey> comparer = null)
        {
            // A null comparer falls back to the default comparer for TKey, and the list keeps its
            // keys sorted in ascending order.
            var slist = new SortedList<TKey, TSource>(comparer);
            foreach (TSource item in value)
            {
                // SortedList.Add throws on a duplicate or null key, so two items with the same key
                // abort the whole sort.
                slist.Add(selector(item), item);
            }
            // Values come back in key order, e.g. items with keys 3, 1, 2 are returned in the
            // order of keys 1, 2, 3.
            return new List<TSource>(slist.Values);
        }

        /// <summary>
        /// 按条件分组
        /// </summary>
        /// <typeparam name="TSource">源数据类型</typeparam>
        /// <typeparam name="TKey">分组关键字类型</typeparam>
        /// <param name="value">源数据</param>
        /// <param name="selector">关键字选择器</param>
        /// <returns>分组结果</returns>
        public static Dictionary<TKey, List<TSource>> GroupBy<TSource, TKey>(IEnumerable<TSource> value, Func<TSource, TKey> selector)
        {
            var dic = new Dictionary<TKey, List<TSource>>();
            foreach (TSource item in value)
            {
                var kv = selector(item);
                // Each key's list keeps items in the order they were met. A null key makes the
                // dictionary throw.
                if (dic.ContainsKey(kv))
                {
                    dic[kv].Add(item);
                }
                else
                {
                    List<TSource> t = new List<TSource>();
                    t.Add(item);
                    dic.Add(kv, t);
                }
            }
            return dic;
        }

        /// <summary>
        /// 统计和值
        /// </summary>
        public static int Sum(IEnumerable<int> source)
        {
            int num = 0;
            foreach (int item in source)
            {
                // There is no overflow check in the default unchecked context, so a sum past
                // int.MaxValue wraps to a negative number.
                num += item;
            }
            return num;
        }

        /// <summary>
        /// 统计符合条件的数据个数
        /// </summary>
        public static int Count<TSource>(IEnumerable<TSource> source, Func<TSource, bool> func = null)
        {
            int i = 0;
            // Without a predicate, every element is counted.
            if (func != null)
            {
                foreach (var v in source)
                {
                    if (func(v)) i++;
                }
            }
            else
            {
                foreach (var v in source)
                {
                    i++;
                }
            }
            return i;
        }

        /// <summary>
        /// 查找符合条件的第一个数据,查无返回默认值
        /// </summary>
        public static TSource FirstOrDefault<TSource>(IEnumerable<TSource> value, Func<TSource, bool> selector)
        {
            foreach (var item in value)
            {
                if (selector(item))
                {
                    return item;
                }
            }
            // A matching element equal to default(TSource) cannot be told apart from no match.
            return default(TSource);
        }

        /// <summary>
        /// 转换集合内项数据
        /// </summary>
        public static List<TOutput> Select<TSource, TOutput>(IEnumerable<TSource> value, Func<TSource, TOutput> selector)
        {
            // Runs the selector on every item right away, unlike the deferred System.Linq Select.
            List<TOutput> dList = new List<TOutput>();
            foreach (var item in value)
            {
                dList.Add(selector(item));
            }
            return dList;
        }

        /// <summary>
        /// 筛选数据
        /// </summary>
        public static List<TSource> Where<TSource>(IEnumerable<TSource> value, Func<TSource, bool> selector)
        {
            // Filters eagerly into a new list and leaves the source unchanged.
            var sList = new List<TSource>();
            foreach (var item in value)
            {
                if (selector(item))
                {
                    sList.Add(item);
                }
            }
            return sList;
        }
    }
}
