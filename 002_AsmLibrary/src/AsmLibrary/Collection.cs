/*
 * Provides a string list and a string-keyed dictionary whose IsCase flag chooses case-sensitive
 * matching; when it is false, every key is upper-cased both when stored and when looked up, so
 * "ld" and "LD" meet. The members are hidden with new rather than overridden, so calls made
 * through a List<string> or Dictionary<string, T2> reference skip the folding.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AsmLibrary
{
    public class LIST<T> : List<string>
    {
        public bool IsCase { get; set; } = true;
        public LIST(bool iscase) { IsCase = iscase; }
        public new void Add(string key)
        {
            base.Add(IsCase ? key : key.ToUpper());
        }
        public new bool Contains(string key)
        {
            return base.Contains(IsCase ? key : key.ToUpper());
        }
    }
    public class TABLE<T1, T2> : Dictionary<string, T2>
    {
        public bool IsCase { get; set; } = true;
        public TABLE(bool iscase) { IsCase = iscase; }
        public new T2 this[string key]
        {
            get
            {
                return base[IsCase ? key : key.ToUpper()];
            }
            set
            {
                base[IsCase ? key : key.ToUpper()] = value;
            }
        }
        /// <summary>
        /// With IsCase false, Add("ld", x) followed by Add("LD", y) throws, since both fold to the
        /// same key.
        /// </summary>
        public new void Add(string key, T2 value)
        {
            base.Add(IsCase ? key : key.ToUpper(), value);
        }
        public new bool ContainsKey(string key)
        {
            return base.ContainsKey(IsCase ? key : key.ToUpper());
        }
        public new bool TryGetValue(string key, out T2 value)
        {
            return base.TryGetValue(IsCase ? key : key.ToUpper(), out value);
        }
        public new bool Remove(string key)
        {
            return base.Remove(IsCase ? key : key.ToUpper());
        }
    }
}
