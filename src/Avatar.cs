/*
 * Holds an avatar as a type and a data string and converts it to and from a small JSON object,
 * with type stored as its integer.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;


    public class Avatar
    {
        public enum Type
        {
            Inner,Link
        }
        
        public Type type;
        public string data;

        public string ToJson()
        {
            return new JObject()
            {
                ["type"] = (int) type,
                ["data"] = data,
            }.ToString();
        }
        
        /// <summary>
        /// Bad JSON is logged instead of thrown; fields read before the failure are kept, and the
        /// rest stay default.
        /// </summary>
        public static Avatar Pars(string json)
        {
            var avatar = new Avatar();
            try
            {
                var jObject = JObject.Parse(json);
                avatar.type = (Type)(int)jObject["type"];
                avatar.data = (string)jObject["data"];
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
            return avatar;
        }
    }
