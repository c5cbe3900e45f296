/*
 * Builds a user profile from a JSON object. The id arrives as a string, the avatar as nested JSON
 * text, and publicObject as a JSON string of extra public values read later by key.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

    public class Profile
    {
        public long id;
        public string nickname;
        public Avatar avatar;
        public int level;
        public int followers;
        public int following;
        
        JObject publicObject;

        public static Profile Pars(JObject jsonObject)
        {
            var profile = new Profile();
            profile.id = long.Parse((string)jsonObject["id"]);
            profile.nickname = (string) jsonObject["nickname"];
            profile.avatar = Avatar.Pars((string)jsonObject["avatar"]);
            profile.level = (int) jsonObject["level"];
            profile.followers = (int) jsonObject["followers"];
            profile.following = (int) jsonObject["following"];
            // An absent or malformed publicObject falls back to an empty object, so lookups never
            // meet a null object.
            try
            {
                profile.publicObject = JObject.Parse((string)jsonObject["publicObject"]);
            }
            catch
            {
                profile.publicObject = new JObject();
            }
            return profile;
        }

        /// <summary>
        /// Returns alter for a missing key and also, after logging, when the value cannot be cast
        /// to string.
        /// </summary>
        public string GetPublicString(string key,string alter = "")
        {
            try
            {
                if (publicObject[key] == null)
                    return alter;
                return (string)publicObject[key];
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return alter;
            }
        }
    }
