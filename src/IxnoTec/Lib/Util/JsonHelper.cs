using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
namespace IxnoTec.Lib.Util
{
    public class JsonHelper
    {
        /// <summary>
        /// Распарсить json - массив
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T[] GetJsonArray<T>(string json)
        {
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>> (json);
            return wrapper.Array;
        }
        /// <summary>
        /// Распарсить массив в json - массив
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string ArrayToJson<T>(T[] array)
        {
            Wrapper<T> wrapper = new Wrapper<T>()
            {
                Array = array
            };
            return JsonUtility.ToJson (wrapper);
        }

        /// <summary>
        /// Стринговое представление объекта
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Stringify(object value)
        {
            if (value == null) 
                return "null";
            if(value.GetType().IsArray || value is IList) {
                List<string> result = new List<string>();
                foreach(var o in ((IEnumerable)value)) {
                    result.Add(Stringify(o));
                }
                return "[" + string.Join(", ", result.ToArray()) + "]";
            }
            return value.ToString ();
        }

        /// <summary>
        /// Враппер. Необходим, чтобы использовать Unity парсер для массива
        /// </summary>
        /// <typeparam name="T"></typeparam>
        [System.Serializable]
        private class Wrapper<T>
        {
            public T[] Array;
        }
    }
}
