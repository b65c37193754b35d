using JalviNo.Dinner.MobileShop.ClientService;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>The mobile-shop service as the program starts it, on the port of its App.config.</summary>
    public class MobileShopServiceFixture : IDisposable
    {
        public WebApiHost Host { get; } = Program.Start();
        public HttpClient Client { get; } = new HttpClient();

        public async Task<JObject> Get(string pathAndQuery) =>
            JObject.Parse(await Client.GetStringAsync(Host.Address + pathAndQuery));

        public async Task<JObject> Post(string url, string json = "")
        {
            var response = await Client.PostAsync(url.StartsWith("http") ? url : Host.Address + url, new StringContent(json, Encoding.UTF8, "application/json"));
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        public void Dispose()
        {
            Client.Dispose();
            Host.Dispose();
        }
    }

    /// <summary>One service for all the test classes that call it: the port of its App.config can be taken once.</summary>
    [CollectionDefinition("MobileShop")]
    public class MobileShopCollection : ICollectionFixture<MobileShopServiceFixture>
    {
    }

    /// <summary>The jobs of the service that need no store database, called over HTTP as a handheld calls them.</summary>
    [Collection("MobileShop")]
    public class MobileShopServiceTests
    {
        private const string Cloud = "http://127.0.0.1:8700/";
        private readonly MobileShopServiceFixture service;

        public MobileShopServiceTests(MobileShopServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public async Task GetAppEposConfig_AnswersTheClientIdInCode()
        {
            var result = await service.Get("api/Config/GetAppEposConfig");

            Assert.True((bool)result["State"]);
            Assert.Equal("10000001888", (string)result["Code"]);
        }

        [Fact]
        public async Task GetClientData_EchoesTheParameter()
        {
            var result = await service.Get("api/Order/GetClientData?strParam=ping");

            Assert.StartsWith("ServerDate:ping and ClientDate:", (string)result["Data"]);
        }

        /// <summary>The program as its user starts it (on port 8711, from a copy of its settings), sent a POST without Content-Length, which the listener itself answers with 411.</summary>
        [Fact]
        public async Task ARequestTheListenerHasAnsweredIsDroppedAndTheProgramGoesOn()
        {
            const string exe = "JalviNo.Dinner.MobileShop.ClientService.exe";
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mobileshop-" + Guid.NewGuid().ToString("N"))).FullName;
            File.Copy(Path.Combine(bin, exe), Path.Combine(dir, exe));
            File.WriteAllText(Path.Combine(dir, exe + ".config"), File.ReadAllText(Path.Combine(bin, exe + ".config")).Replace("\"8710\"", "\"8711\""));
            var info = new ProcessStartInfo("mono", exe) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["MONO_PATH"] = bin;
            using (var program = Process.Start(info))
            {
                try
                {
                    Assert.Contains("127.0.0.1:8711", program.StandardOutput.ReadLine());
                    using (var client = new TcpClient("127.0.0.1", 8711))
                    {
                        var request = Encoding.ASCII.GetBytes("POST /api/Order/GetClientData?strParam=x HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                        client.GetStream().Write(request, 0, request.Length);
                        Assert.Contains(" 411 ", new StreamReader(client.GetStream()).ReadLine());
                    }
                    await Task.Delay(1000);

                    var answer = JObject.Parse(await service.Client.GetStringAsync("http://127.0.0.1:8711/api/Order/GetClientData?strParam=ping"));

                    Assert.StartsWith("ServerDate:ping", (string)answer["Data"]);
                }
                finally
                {
                    if (!program.HasExited)
                    {
                        program.Kill();
                    }
                    program.WaitForExit();
                    Directory.Delete(dir, true);
                }
            }
        }

        [Fact]
        public async Task GetAnnouncementInfoByCondition_AnswersWhatTheCloudPublishedForThatDevice()
        {
            var version = Guid.NewGuid().ToString("N");
            var published = await service.Client.PostAsync(Cloud + "api/ServerInfo/GetAnnouncementInfoByCondition?deviceType=2&productId=issmsj3&productVersion=" + version,
                new StringContent("[{\"Title\":\"新菜\",\"Content\":\"本周特价\"}]", Encoding.UTF8, "application/json"));
            Assert.True(published.IsSuccessStatusCode);

            var forPad = await service.Get("api/Config/GetAnnouncementInfoByCondition?deviceType=2&productId=issmsj3&productVersion=" + version);
            var forPhone = await service.Get("api/Config/GetAnnouncementInfoByCondition?deviceType=1&productId=issmsj3&productVersion=" + version);

            Assert.True((bool)forPad["State"]);
            Assert.Equal("新菜", (string)forPad["Data"][0]["Title"]);
            Assert.Equal("本周特价", (string)forPad["Data"][0]["Content"]);
            Assert.Equal(JTokenType.Null, forPhone["Data"].Type);
        }

        [Fact]
        public async Task GetDishImageByNo_AnswersTheImageFileOrNotFound()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DishImages");
            Directory.CreateDirectory(folder);
            var image = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };
            File.WriteAllBytes(Path.Combine(folder, "D1001.png"), image);

            var found = await service.Client.GetAsync(service.Host.Address + "api/PadDishImage/GetDishImageByNo?uuid=pad1&dishNo=D1001");
            var missing = await service.Client.GetAsync(service.Host.Address + "api/PadDishImage/GetDishImageByNo?uuid=pad1&dishNo=D9999");

            Assert.Equal(HttpStatusCode.OK, found.StatusCode);
            Assert.Equal("image/png", found.Content.Headers.ContentType.MediaType);
            Assert.Equal(image, await found.Content.ReadAsByteArrayAsync());
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        }
    }
}
