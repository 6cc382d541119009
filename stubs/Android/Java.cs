// Stand-in for Mono.Android's Java.* bindings: the base object, CharSequence and the types the code names.
using System;

namespace Java.Lang
{
    public class Object { }

    public interface ICharSequence { }
}

namespace Java.IO
{
    public class FileNotFoundException : Exception { }
}

namespace Java.Security
{
    public abstract class MessageDigest { }
}
