using Microsoft.VisualBasic;
using System;
using System.IO;
using System.Linq;

namespace WS4000
{
    [Serializable]
    class SongCollection
    {
        public ObjCollection songs;         // the main collection of songs to be played per the "view" XML file
        System.Random rand;               // used for getting the next random song
        ObjCollection played;               // to avoid playing a song twice in a row

        public SongCollection()
        {
            songs = new ObjCollection(99);
            played = new ObjCollection(99);
            reset();
        }

        int ranNum()
        {
            // The upper bound of Next is exclusive, so this picks an index from 0 to last
            // inclusive.
            return rand.Next(0, songs.last() + 1);
        }

        public void reset()
        {
            rand = new Random();
            played.clear();
        }

        public Song getNext()
        {
            Song tempS;
            if (songs.isEmpty())
                return null;
            // Once every song has been played, the history resets and a new round begins.
            if (played.last() >= songs.last())
                played.clear();
            tempS = (Song)songs.getObj(ranNum());
            // Re-rolls until an unplayed song comes up; after the check above at least one such
            // song remains, so the loop ends.
            while (played.objExists(tempS))
                tempS = (Song)songs.getObj(ranNum());
            if (!File.Exists(tempS.filename)) // check if song was deleted/moved and output Message to user then remove from songs but not queue it to be played
            {
                // A missing file is removed from the playlist and null is returned for this call,
                // so callers must handle null even when songs is not empty.
                songs.remove(tempS);
                if (!(Startup.config.loopLF)) // loopLF doesnt care if songs are deleted (millions of em)
                    System.Windows.Forms.MessageBox.Show("The song: " + tempS.filename + " was deleted or moved to a different location. The entry for this song has been removed from the current season's playlist.", "Song no longer exists", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                tempS = null;
            }
            if (tempS != null)
                played.add(tempS);

            return tempS;
        }
        
    }
}
