using System.Net.Http;
using Backend;
using Xunit;

// The back-end stand-in as the apps' client stack reads it (ReadAsAsync = Newtonsoft, application/json only).
public class ServerTests
{
    [Fact]
    public void VerifyAPKVersion_answers_from_the_seed_versions()
    {
        using var server = Server.Start();
        using var http = new HttpClient { BaseAddress = new Uri(server.BaseUrl) };
        http.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("gzip"));
        int Status(string v)
        {
            using var response = http.GetAsync("/api/general/verifyapkversion/" + v).GetAwaiter().GetResult();
            Assert.Equal("application/json", response.Content.Headers.ContentType?.MediaType);
            Assert.Empty(response.Content.Headers.ContentEncoding);
            return response.Content.ReadAsAsync<ApiResponseShape>().GetAwaiter().GetResult().Status;
        }

        Assert.Equal(1, Status("3"));
        server.Seed.Versions.Latest = "4";
        Assert.Equal(2, Status("3"));
        server.Seed.Versions.Min = "4";
        Assert.Equal(3, Status("3"));
        Assert.Equal(1, Status("10"));
    }

    class ApiResponseShape { public int Status { get; set; } public string StatusMessage { get; set; } public string Data { get; set; } }
}
