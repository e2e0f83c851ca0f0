/*
 * Identifies a media entry by a type name and a numeric ID. Two items are equal when their IDs
 * match and their type names match ignoring case, so items can act as dictionary keys or set
 * members.
 */
using System;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    public class MediaItem
    {
        public string MediaType
        {
            get;
            set;
        }
        public long MediaID
        {
            get;
            set;
        }

        public override int GetHashCode()
        {
            // Hashing the type case-insensitively gives equal items the same hash, such as
            // "Audio"/5 and "audio"/5.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(MediaType) + MediaID.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is MediaItem)
            {
                MediaItem media = (MediaItem)obj;
                return media.MediaType.Equals(MediaType, StringComparison.OrdinalIgnoreCase)
                    && media.MediaID == MediaID;
            }

            return false;
        }

        public MediaItem(string type, long id)
        {
            MediaType = type;
            MediaID = id;
        }
    }    
}
