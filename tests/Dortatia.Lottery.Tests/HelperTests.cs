using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Newtonsoft.Json.Linq;
using Xunit;
using Dortatia;

namespace Dortatia.Lottery.Tests
{
    public class HelperTests
    {
        [Fact]
        public void JsonValuesAreReadAndMissingOrBlankGiveTheDefault()
        {
            var obj = JObject.Parse("{\"Code\":\"Suc\",\"MsgType\":2,\"Rate\":\"0.5\",\"Blank\":\"\",\"Nums\":\"1,2,3\"}");
            Assert.Equal("Suc", obj.GetValue("Code"));
            Assert.Equal(2, obj.GetIntValue("MsgType"));
            Assert.Equal(0.5, obj.GetDoubleValue("Rate"));
            Assert.Null(obj.GetIntValue("Blank"));
            Assert.Equal(7, obj.GetIntValue("None", 7));
            Assert.Equal(new[] { 1, 2, 3 }, obj.GetIntListValue("Nums"));
        }

        [Fact]
        public void SafeFileIsWrittenAndATempFileLeftBehindIsRecovered()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            FileSystem.SaveSafeFileForString("<a>1</a>", path);
            Assert.Equal("1", FileSystem.ReadXElementWithSafe(path).Value);

            File.Move(path, path + FileSystem.TempSuffix);
            Assert.Equal("<a>1</a>", FileSystem.ReadStringWithSafe(path));

            // A save whose temp file cannot be written keeps the file it was to replace.
            Directory.CreateDirectory(path + FileSystem.TempSuffix);
            Assert.ThrowsAny<Exception>(() => FileSystem.SaveSafeFileForString("<a>2</a>", path));
            Assert.Equal("<a>1</a>", FileSystem.ReadStringWithSafe(path));
            Directory.Delete(path + FileSystem.TempSuffix);

            // Text is read back in the encoding it was saved in.
            FileSystem.SaveSafeFileForString("café", path, Encoding.Latin1);
            Assert.Equal("café", FileSystem.ReadStringWithSafe(path, Encoding.Latin1));
            File.Delete(path);
        }

        [Fact]
        public void EncryptingAMessageTwiceGivesTwoCiphertextsThatBothDecrypt()
        {
            var data = Encoding.UTF8.GetBytes("same message");
            var first = Cryptography.AesEncrypt(data, "pwd");
            Assert.NotEqual(first, Cryptography.AesEncrypt(data, "pwd"));
            Assert.Equal(data, Cryptography.AesDecrypt(first, "pwd"));
            var rijndael = Cryptography.RijndaelEncrypt(data, "pwd");
            Assert.NotEqual(rijndael, Cryptography.RijndaelEncrypt(data, "pwd"));
            Assert.Equal(data, Cryptography.RijndaelDecrypt(rijndael, "pwd"));
        }

        [Fact]
        public void MaxOfNegativeValuesIsTheLargestOfThem()
        {
            Assert.Equal(-2, IEnumeratorExtensions.Max(new[] { -5, -2, -9 }, x => x));
        }

        [Fact]
        public void ElementListsPassOverCommentsAndText()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<r><!-- c --><a/>t<b/></r>");
            Assert.Equal(2, XmlDocumentHelper.GetXmlElementList(doc.DocumentElement, null).Count);
            Assert.Equal(2, ZalvaNex.XmlDocumentHelper.GetXmlElementList(doc.DocumentElement, null).Count);
        }

        [Fact]
        public void EmailsMustBeWholeAndBlacklistWordsAreTakenLiterally()
        {
            Assert.True("a.b@c.com".MatchEmail());
            Assert.False("mail me at a@b.com now".MatchEmail());
            Assert.False(ZalvaNex.StringFormat.MatchEmail("x a@b.com"));
            var blackList = new List<string> { "a.b", "c+" };
            Assert.Equal("axb *", "axb c+".ReplaceBlackWord(blackList, "*"));
            Assert.Equal("axb *", ZalvaNex.StringFormat.ReplaceBlackWord("axb c+", blackList, "*"));
        }

        [Fact]
        public void ZalvaNexSettingsRemoveAStoredKey()
        {
            var settings = new ZalvaNex.SettingManager(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json"), false);
            settings.SetValue("k", "v", "node");
            settings.RemoveValue("k", "node");
            Assert.Null(settings.GetValue("k", "node"));
        }

        [Fact]
        public void AnEmptiedKeyWordMapStaysEmpty()
        {
            var settings = new SettingManager(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json"));
            var map = new List<KeyValueData<string, string>> { new KeyValueData<string, string>("a", "b") }.AsReadOnly();
            new Dortatia.Lottery.App.PlanQunFaFormat(settings).KeyWordMap = map;
            Assert.Single(new Dortatia.Lottery.App.PlanQunFaFormat(settings).KeyWordMap);
            new Dortatia.Lottery.App.PlanQunFaFormat(settings).KeyWordMap = new List<KeyValueData<string, string>>().AsReadOnly();
            Assert.Empty(new Dortatia.Lottery.App.PlanQunFaFormat(settings).KeyWordMap);
        }
    }
}
