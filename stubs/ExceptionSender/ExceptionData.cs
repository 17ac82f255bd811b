// Stand-in for the ExceptionSender crash-capture library: the crash record (.ecf) that CallaDor
// reads back, holding the program's data at the time of the crash.
using System;

namespace ExceptionSender.ExceptionCatcher
{
    [Serializable]
    public class ExceptionData
    {
        public object data;
    }
}
