/*
 * Reads Resources/English.xml beside the test assembly in one forward pass, hashing the Root
 * element as the reader serializes it and gathering the id of each Res child. It then asserts that
 * the stored hash matches and that every verdict name, plus each LTCEvaluation name with Details
 * appended, is among those ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace BrimeVik.Tests
{
    public class LanguageFileTests
    {
        // MainWindow offers a language only when its <?hash?> is the SHA-1 of the Root element,
        // and shows each verdict by its enum name: a file that fails either leaves the verdicts
        // at "Missing Resource".
        [Fact]
        public void EnglishFile_IsOfferedAndHoldsEveryVerdict()
        {
            string knownHash = null, actualHash = null;
            var ids = new HashSet<string>();
            using (var reader = XmlReader.Create(Path.Combine(AppContext.BaseDirectory, "Resources", "English.xml")))
            {
                // Once Root is hashed the loop ends, so the hash instruction counts only when it
                // comes before Root.
                while (reader.Read() && actualHash == null)
                {
                    if (reader.NodeType == XmlNodeType.ProcessingInstruction && reader.Name == "hash")
                    {
                        knownHash = reader.Value.Trim();
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name == "Root")
                    {
                        string xml = reader.ReadOuterXml();
                        // Convert.ToHexString gives uppercase hex, and Assert.Equal compares
                        // case-sensitively, so the stored hash must be uppercase too.
                        actualHash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(xml)));
                        ids.UnionWith(XElement.Parse(xml).Elements("Res").Select(res => (string)res.Attribute("id")));
                    }
                }
            }
            Assert.Equal(actualHash, knownHash);

            var verdicts = new[] { typeof(DuvalTriangleZone), typeof(KeyGasFaultType), typeof(DoernenburgRatioFaultType), typeof(RogersRatioFaultType),
                typeof(IEC60599FaultType), typeof(IEEEConditionType), typeof(IEEE2019ConditionType), typeof(LTCEvaluation) }
                .SelectMany(Enum.GetNames).Concat(Enum.GetNames<LTCEvaluation>().Select(name => name + "Details"));
            // Ids that match no verdict are allowed; only a verdict name with no Res fails.
            Assert.Empty(verdicts.Except(ids));
        }
    }
}
