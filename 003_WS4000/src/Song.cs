/*
 * Holds a song's file path and profile name, matching songs by path and cloning them into new
 * instances so ObjCollection can look up, remove and copy them.
 */
using System;

namespace WS4000
{
    [Serializable]
    public class Song : ICloneable
    {
        string _file;
        string _profile;

        public string filename
        {
            get
            {
                return _file;
            }
            set
            {
                _file = value;
            }
        }

        public string profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
            }
        }

        public Song(string file,string profile)
        {
            _file = file;
            _profile = profile;
        }

        public Song(string file) // default profile
        {
            _file = file;
            _profile = "";
        }

        /// <summary>
        /// Exact, case-sensitive comparison of paths; the profile is ignored, so the same file
        /// under two profiles matches.
        /// </summary>
        public bool isMatch(Song s)
        {
            return _file.Equals(s._file);
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
            return filename;
        }

        /// <summary>
        /// Reached through Clone; the new Song holds the same path and profile strings.
        /// </summary>
        private Object MemberwiseClone()
        {
            // create new instance
            var objValue = new Song(_file, _profile);
            return objValue;
        }
    }
}
