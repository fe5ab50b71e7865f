using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Newtonsoft.Json.Converters;
using System.Net.NetworkInformation;

namespace System
{
}
