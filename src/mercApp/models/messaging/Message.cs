/*
 * Plain data holders for messaging: a thread with status, writer and participants, a single post,
 * and a recipient given by an id and type string. Writers are IProfile, so any profile kind can
 * fill them.
 */
using System;
using System.Xml.Serialization;
using mercApp.models.profiles;

namespace mercApp.models.messaging {
    public sealed class Thread {

        public int threadID;
        public DateTime dt;
        public string message;
        public string status;
        public IProfile writer;
        public IProfile[] participants;
    }

    public sealed class Post {

        public int messageID;
        public DateTime dt;
        public string message;
        public IProfile writer;
        public IProfile userWriter;
    }

    public class Recipient {

        public int id;
        public string type;

        public Recipient(int id, string type) {
            this.id = id;
            this.type = type;
        }
    }
}
