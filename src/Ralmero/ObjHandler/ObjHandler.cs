using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ralmero.ObjHandler
{
    /// <summary>
    /// Turns objects into plain dictionaries (as sent to and from the server) and back: each object
    /// becomes a dictionary of its instance fields by field name, and a list of objects becomes a
    /// dictionary holding, under each type's name, the list of its objects' dictionaries.
    /// </summary>
    public static class ObjHandler
    {
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static object CastToSystemObject(object _obj)
        {
            return _obj;
        }

        public static Dictionary<string, object> GenerateObjDictionary(object _obj)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (FieldInfo field in _obj.GetType().GetFields(FIELDS))
            {
                dict[field.Name] = field.GetValue(_obj);
            }
            return dict;
        }

        public static Dictionary<string, object> GenerateObjsDictionary(List<object> _objs)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (object obj in _objs)
            {
                string typeName = obj.GetType().Name;
                if (!dict.ContainsKey(typeName))
                {
                    dict[typeName] = new List<object>();
                }
                ((List<object>)dict[typeName]).Add(GenerateObjDictionary(obj));
            }
            return dict;
        }

        /// <summary>
        /// The dictionaries listed under the type's name; none when the type is missing.
        /// </summary>
        public static List<Dictionary<string, object>> GenerateObjDictionaryList(Type _type, Dictionary<string, object> _objsDict)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            object objs;
            if (_objsDict != null && _objsDict.TryGetValue(_type.Name, out objs) && objs is List<object>)
            {
                foreach (object obj in (List<object>)objs)
                {
                    list.Add((Dictionary<string, object>)obj);
                }
            }
            return list;
        }
    }
}
