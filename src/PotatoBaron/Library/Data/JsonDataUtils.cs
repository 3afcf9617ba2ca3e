/*
 * Turns lists of HashedLong and HashedString records into one JSON text and back, using private
 * wrapper types that Unity's JsonUtility can serialize. ToJsonString copies each record's
 * PrefName, Value and Hash into a wrapper. It then puts both arrays in a container stamped with
 * the current UTC tick count and serializes that container. FromJsonString parses the same
 * container layout and rebuilds records from the wrapper fields, so renaming a wrapper field
 * breaks reading of JSON that was written earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Branovia.PotatoBaron.Library.Data
{
    public static class JsonDataUtils
    {
        /// <summary>
        /// Flat copy of a HashedString with public fields, because JsonUtility serializes only the
        /// public fields of [Serializable] types.
        /// </summary>
        [Serializable]
        private struct HashedStringJsonWrapper
        {
            public string PrefName;
            public string Value;
            public string Hash;

            public HashedStringJsonWrapper(HashedString hashedString)
            {
                PrefName = hashedString.PrefName;
                Value = hashedString.Value;
                Hash = hashedString.Hash;
            }
        }

        [Serializable]
        private struct HashedLongJsonWrapper
        {
            public string PrefName;
            public long Value;
            public string Hash;

            public HashedLongJsonWrapper(HashedLong hashedLong)
            {
                PrefName = hashedLong.PrefName;
                Value = hashedLong.Value;
                Hash = hashedLong.Hash;
            }
        }

        /// <summary>
        /// Root object of the JSON: JsonUtility needs an object at the top level, so both arrays
        /// sit in one container.
        /// </summary>
        [Serializable]
        private class HashedJsonWrappersContainer
        {
            /// <summary>
            /// UTC ticks at the moment of writing; FromJsonString does not read this field back.
            /// </summary>
            public long TimeTicks;
            public HashedLongJsonWrapper[] HashedLongs;
            public HashedStringJsonWrapper[] HashedStrings;

            public HashedJsonWrappersContainer(
                long timeTicks, HashedLongJsonWrapper[] hashedLongs, HashedStringJsonWrapper[] hashedStrings)
            {
                TimeTicks = timeTicks;
                HashedLongs = hashedLongs;
                HashedStrings = hashedStrings;
            }
        }

        /// <summary>
        /// Records keep their list order in the arrays; a null list throws from Select before
        /// anything is serialized.
        /// </summary>
        public static string ToJsonString(List<HashedLong> hashedLongs, List<HashedString> hashedStrings)
        {
            var hashedLongJsonWrappers = hashedLongs.Select(hashedLong => new HashedLongJsonWrapper(hashedLong)).ToArray();
            var hashedStringJsonWrappers = hashedStrings.Select(hashedString => new HashedStringJsonWrapper(hashedString)).ToArray();

            var container = new HashedJsonWrappersContainer(
                DateTime.UtcNow.Ticks, hashedLongJsonWrappers, hashedStringJsonWrappers);

            return JsonUtility.ToJson(container);
        }

        public static void FromJsonString(string jsonString, out List<HashedLong> hashedLongs, out List<HashedString> hashedStrings)
        {
            var container = JsonUtility.FromJson<HashedJsonWrappersContainer>(jsonString);

            // Each wrapper becomes a new record through the three-argument constructor, so the
            // stored Hash is passed through unchanged.
            hashedLongs = container.HashedLongs.Select(json => new HashedLong(json.PrefName, json.Value, json.Hash)).ToList();
            hashedStrings = container.HashedStrings.Select(json => new HashedString(json.PrefName, json.Value, json.Hash)).ToList();

            Debug.Log($"[JsonUtils] FromJsonString: " +
                      $"hlc=({container.HashedLongs.Length}; {hashedLongs.Count}), " +
                      $"hsc=({container.HashedStrings.Length}; {hashedStrings.Count}),");
        }
    }
}
