using System;
using System.Collections.Generic;
using System.IO;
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

            File.Move(path, path + FileSystem.TempSuffi);
            Assert.Equal("<a>1</a>", FileSystem.ReadStringWithSafe(path));
            File.Delete(path);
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
