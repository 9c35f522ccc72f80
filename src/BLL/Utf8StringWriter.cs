/*
 * A StringWriter whose Encoding reports UTF-8 instead of the default UTF-16.
 */
using System.Text;
using Util.Extensions;
using Entity.Enumerators;
using Entity;
using System.IO;

namespace BLL
{
    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding { get { return Encoding.UTF8; } }
    }
}
