/*
 * Wraps a remote JSON REST API behind one HttpClient whose base address and timeout come from
 * Pos312Config. Every public request method except LoginAsync first makes sure a bearer token
 * exists, then builds a request body, hands it to one of two private POST helpers, and returns a
 * Pos312Response instead of throwing. The token lives in _authToken and, in parallel, in the
 * client's default Authorization header. LoginAsync fills both, and any 401 reply clears both, so
 * the next public call logs in again through EnsureAuthenticatedAsync. PostAsync deserializes the
 * reply into a typed result, while PostAsyncSimple and the raw-JSON SetStocksAsync only report
 * whether the status was 2xx; every endpoint, reads included, is called with POST.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Syrorix.Models.Syveza;

namespace Syrorix.Services
{
    /// <summary>
    /// Syveza API Client - REST API Dokümantasyonu
    /// Base URL: http://localhost/{siteCode}/
    /// </summary>
    public class Pos312ApiClient : IDisposable
    {
        /// <summary>
        /// Created once in the constructor and reused for every request. Its DefaultRequestHeaders
        /// carry the Authorization header, so header changes made at login or on a 401 affect all
        /// later calls from this instance.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly Pos312Config _config;
        /// <summary>
        /// Null or empty means not logged in. It is set only by LoginAsync and cleared on any 401
        /// reply. It must stay in step with the Authorization default header, because requests send
        /// the header while the checks in EnsureAuthenticatedAsync and PostAsync read this field.
        /// </summary>
        private string _authToken;

        public Pos312ApiClient(Pos312Config config)
        {
            // A null config throws at once; the address, timeout and credentials are all read from
            // this object later.
            _config = config ?? throw new ArgumentNullException(nameof(config));
            
            // Base URL'i sonunda "/" olarak temizle ve düzgün oluştur
            string baseUrl = _config.BaseUrl?.Trim() ?? "";
            // Normalizes the base so it ends in exactly one slash. For example, " host/site// "
            // trims to "host/site//", then to "host/site", and the next line makes it
            // "host/site/".
            baseUrl = baseUrl.TrimEnd('/');
            // The trailing slash matters because every endpoint below is a relative path such as
            // api/integration/getstocks. Under standard URI resolution, a base without it would
            // have its last segment replaced by the endpoint. Construction fails if the result is
            // not an absolute URI.
            baseUrl = baseUrl + "/"; // Her zaman bir tane / olsun
            
            // TimeoutSeconds becomes the limit for each request. When it is exceeded, HttpClient
            // cancels the call with a TaskCanceledException, which the helpers turn into a timeout
            // error result. HttpClient.Timeout rejects zero or negative spans, so such a setting
            // makes the constructor throw.
            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(baseUrl),
                Timeout = TimeSpan.FromSeconds(_config.TimeoutSeconds)
            };

            // Default headers go out with every request from this client. Accept is fixed here,
            // while Authorization is added later by LoginAsync.
            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
            _httpClient.DefaultRequestHeaders.Add("User-Agent", "Syrorix-Integration/1.0");
            
            Logger.Info($"Pos312ApiClient oluşturuldu. BaseUrl: {baseUrl}");
        }

        #region Authentication

        /// <summary>
        /// API'ye giriş yapar ve token alır
        /// POST /api/auth/loginuser
        /// </summary>
        public async Task<Pos312Response<string>> LoginAsync()
        {
            try
            {
                Logger.Info("Syveza login başlatılıyor...");

                var loginRequest = new Pos312LoginRequest
                {
                    Username = _config.Username,
                    Password = _config.Password
                };

                // useAuth: false lets this request pass PostAsync's token check, which would
                // otherwise refuse to send anything while _authToken is still empty. It also makes
                // PostAsync log the request and response bodies as ***, so the credentials and the
                // returned token are not written out.
                var response = await PostAsync<Pos312LoginRequest, Pos312LoginResponse>(
                    "api/auth/loginuser", 
                    loginRequest, 
                    useAuth: false);

                // A transport or HTTP failure (Success false) falls through to the warning below
                // with PostAsync's message. So does a 2xx reply with an empty body, which leaves
                // Data null. A parsed reply is accepted only when authenticateResult is true and
                // authToken is non-empty.
                if (response.Success && response.Data != null)
                {
                    if (response.Data.authenticateResult && !string.IsNullOrEmpty(response.Data.authToken))
                    {
                        _authToken = response.Data.authToken;
                        // Removing first means a repeated login replaces the header value instead
                        // of adding a second one beside it.
                        _httpClient.DefaultRequestHeaders.Remove("Authorization");
                        _httpClient.DefaultRequestHeaders.Add("Authorization", $"Bearer {_authToken}");
                        
                        Logger.Info($"Syveza login başarılı. Token expires: {response.Data.accessTokenExpireDate}");
                        // The token is returned as Data and also kept for later calls. The expiry
                        // date is only logged, not stored, so nothing here renews the token before
                        // it runs out.
                        return Pos312Response<string>.SuccessResult(_authToken, "Login başarılı");
                    }
                    else
                    {
                        Logger.Warning("Syveza login başarısız: authenticateResult = false veya token boş");
                        return Pos312Response<string>.ErrorResult("Login başarısız: Kimlik doğrulanamadı");
                    }
                }

                Logger.Warning($"Syveza login başarısız: {response.Message}");
                // If PostAsync left no message, the generic text is used instead.
                return Pos312Response<string>.ErrorResult(response.Message ?? "Login başarısız");
            }
            catch (Exception ex)
            {
                // PostAsync already converts HTTP failures into results, so this catch covers
                // exceptions thrown outside it.
                Logger.Error("Syveza login hatası", ex);
                return Pos312Response<string>.ErrorResult($"Login hatası: {ex.Message}");
            }
        }

        /// <summary>
        /// Token var mı kontrol eder, yoksa login yapar
        /// </summary>
        private async Task<bool> EnsureAuthenticatedAsync()
        {
            // Only presence is checked, not expiry. A token that has stopped working is noticed
            // only when a request returns 401, which clears _authToken. The call that got the 401
            // still fails, and the next call through here logs in again. A failed login yields
            // false, and the public caller returns an authentication error without sending its
            // request.
            if (string.IsNullOrEmpty(_authToken))
            {
                var loginResult = await LoginAsync();
                return loginResult.Success;
            }
            return true;
        }

        #endregion

        #region Stok İşlemleri

        /// <summary>
        /// Stok listesini getirir
        /// POST /api/integration/getstocks
        /// </summary>
        public async Task<Pos312Response<List<Pos312Stock>>> GetStocksAsync(int start = 0, int rowCount = 100, string search = "")
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<List<Pos312Stock>>.ErrorResult("Authentication hatası");

                // A null search is sent as an empty string. start and rowCount are passed through
                // unchanged, with no range checks.
                var request = new Pos312GetStocksRequest
                {
                    Start = start,
                    RowCount = rowCount,
                    Search = search ?? string.Empty
                };

                var response = await PostAsync<Pos312GetStocksRequest, List<Pos312Stock>>(
                    "api/integration/getstocks", request);

                // The count falls back to 0 both for a failed call and for a success whose body
                // was empty or null, so this log line does not tell those apart.
                Logger.Info($"GetStocks: {response.Data?.Count ?? 0} stok getirildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("GetStocks hatası", ex);
                return Pos312Response<List<Pos312Stock>>.ErrorResult($"GetStocks hatası: {ex.Message}");
            }
        }

        /// <summary>
        /// Belirli bir stok getirir
        /// POST /api/integration/getstock
        /// </summary>
        public async Task<Pos312Response<Pos312Stock>> GetStockAsync(string stockCode)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<Pos312Stock>.ErrorResult("Authentication hatası");

                // SimpleJson turns the code into JSON text, and because that result is a string,
                // PostAsync sends it verbatim instead of serializing it a second time.
                var response = await PostAsync<string, Pos312Stock>(
                    "api/integration/getstock", SimpleJson.Serialize(stockCode));

                // This is logged even when response.Success is false; the caller must check the
                // returned result.
                Logger.Info($"GetStock: {stockCode} getirildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("GetStock hatası", ex);
                return Pos312Response<Pos312Stock>.ErrorResult($"GetStock hatası: {ex.Message}");
            }
        }

        /// <summary>
        /// Tek stok gönderir
        /// POST /api/integration/setstock
        /// </summary>
        public async Task<Pos312Response<bool>> SetStockAsync(Pos312Stock stock)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<bool>.ErrorResult("Authentication hatası");

                // ShortName 20 karakterle sınırla
                if (!string.IsNullOrEmpty(stock.shortName) && stock.shortName.Length > 20)
                {
                    // Names longer than 20 characters are cut to their first 20; a 26-character
                    // name, for instance, keeps characters 0 to 19. The caller's Pos312Stock is
                    // changed in place, so it still holds the shortened name afterwards. A null
                    // stock throws on the check above and is returned as a SetStock error.
                    stock.shortName = stock.shortName.Substring(0, 20);
                    Logger.Warning($"shortName 20 karaktere kısaltıldı: {stock.code}");
                }

                // PostAsyncSimple reports success for any 2xx status and ignores the body of the
                // reply.
                var response = await PostAsyncSimple<Pos312Stock>(
                    "api/integration/setstock", stock);

                Logger.Info($"SetStock: {stock.code} gönderildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("SetStock hatası", ex);
                return Pos312Response<bool>.ErrorResult($"SetStock hatası: {ex.Message}");
            }
        }

        /// <summary>
        /// Çoklu stok gönderir
        /// POST /api/integration/setstocks
        /// </summary>
        public async Task<Pos312Response<bool>> SetStocksAsync(List<Pos312Stock> stocks)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<bool>.ErrorResult("Authentication hatası");

                // ShortName 20 karakterle sınırla
                foreach (var stock in stocks)
                {
                    // This is the same 20-character cut as SetStockAsync, applied to every item
                    // and changing the caller's objects, but no warning is logged per item. A null
                    // list or null item throws and is returned as an error result.
                    if (!string.IsNullOrEmpty(stock.shortName) && stock.shortName.Length > 20)
                    {
                        stock.shortName = stock.shortName.Substring(0, 20);
                    }
                }

                var response = await PostAsyncSimple<List<Pos312Stock>>(
                    "api/integration/setstocks", stocks);

                // stocks.Count is the number sent, not a count confirmed by the server.
                Logger.Info($"SetStocks: {stocks.Count} stok gönderildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("SetStocks hatası", ex);
                return Pos312Response<bool>.ErrorResult($"SetStocks hatası: {ex.Message}");
            }
        }

        /// <summary>
        /// Çoklu stok gönderir - hazır JSON string olarak
        /// POST /api/integration/setstocks
        /// </summary>
        public async Task<Pos312Response<bool>> SetStocksAsync(string jsonData)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<bool>.ErrorResult("Authentication hatası");

                // This overload skips PostAsyncSimple and posts the caller's string as it is, with
                // no shortName truncation and no check that it is valid JSON. The whole body goes
                // to the debug log. A null string makes the StringContent constructor throw, which
                // lands in the general catch.
                Helpers.Logger.Debug($"POST api/integration/setstocks: {jsonData}");

                // Doğrudan JSON string'i POST et
                var content = new System.Net.Http.StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                var httpResponse = await _httpClient.PostAsync("api/integration/setstocks", content);
                var responseContent = await httpResponse.Content.ReadAsStringAsync();

                Helpers.Logger.Debug($"Response: {httpResponse.StatusCode} - {responseContent}");

                // As in PostAsyncSimple, any 2xx status counts as success and the reply body is
                // only logged.
                if (httpResponse.IsSuccessStatusCode)
                {
                    Helpers.Logger.Info($"SetStocks (JSON): Başarılı");
                    return Pos312Response<bool>.SuccessResult(true, "İşlem başarılı");
                }

                // 401: token geçersiz, bir sonraki çağrıda yeniden login olunsun
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // Clearing both the field and the header keeps them in step, so
                    // EnsureAuthenticatedAsync sees no token and logs in on the next call.
                    _authToken = null;
                    _httpClient.DefaultRequestHeaders.Remove("Authorization");
                }

                Helpers.Logger.Warning($"SetStocks (JSON): HTTP {(int)httpResponse.StatusCode} - {httpResponse.ReasonPhrase}");
                // The numeric status travels as the second argument, so callers can tell a 401
                // from other failures without parsing the message.
                return Pos312Response<bool>.ErrorResult(
                    $"HTTP {(int)httpResponse.StatusCode}: {httpResponse.ReasonPhrase}",
                    (int)httpResponse.StatusCode);
            }
            catch (HttpRequestException ex)
            {
                Helpers.Logger.Error("SetStocks (JSON) - HTTP request hatası", ex);
                return Pos312Response<bool>.ErrorResult($"HTTP hatası: {ex.Message}");
            }
            catch (TaskCanceledException ex)
            {
                // HttpClient reports its Timeout through TaskCanceledException, which is why this
                // branch is worded as a timeout.
                Helpers.Logger.Error("SetStocks (JSON) - Timeout hatası", ex);
                return Pos312Response<bool>.ErrorResult("İstek zaman aşımına uğradı");
            }
            catch (Exception ex)
            {
                Helpers.Logger.Error("SetStocks (JSON) - Genel hata", ex);
                return Pos312Response<bool>.ErrorResult($"Hata: {ex.Message}");
            }
        }

        /// <summary>
        /// Çoklu stok gönderir - SetStocks2 endpoint'i
        /// POST /api/integration/setstocks2
        /// </summary>
        public async Task<Pos312Response<bool>> SetStocks2Async(List<Pos312Stock> stocks)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<bool>.ErrorResult("Authentication hatası");

                // ShortName 20 karakterle sınırla
                foreach (var stock in stocks)
                {
                    if (!string.IsNullOrEmpty(stock.shortName) && stock.shortName.Length > 20)
                    {
                        // The truncation is identical to the setstocks path; only the endpoint
                        // differs.
                        stock.shortName = stock.shortName.Substring(0, 20);
                    }
                }

                var response = await PostAsyncSimple<List<Pos312Stock>>(
                    "api/integration/setstocks2", stocks);

                // As with SetStocksAsync, this counts items sent, not items the server accepted.
                Logger.Info($"SetStocks2: {stocks.Count} stok gönderildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("SetStocks2 hatası", ex);
                return Pos312Response<bool>.ErrorResult($"SetStocks2 hatası: {ex.Message}");
            }
        }

        #endregion

        #region Master Data (Dept, Group, Rayon)

        /// <summary>
        /// GetDepartments - Departman listesini getirir
        /// POST /api/integration/getdepartments
        /// </summary>
        public async Task<Pos312Response<List<Pos312Department>>> GetDepartmentsAsync()
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<List<Pos312Department>>.ErrorResult("Authentication hatası");

                // The empty string becomes an empty request body, because PostAsync passes strings
                // through unchanged. GetGroupsAsync, GetRayonsAsync and GetPaymentsAsync use the
                // same pattern.
                var response = await PostAsync<string, List<Pos312Department>>(
                    "api/integration/getdepartments", "");

                // Data is null rather than an empty list when the server replies with an empty or
                // null body.
                Logger.Info($"GetDepartments: {response.Data?.Count ?? 0} departman getirildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("GetDepartments hatası", ex);
                return Pos312Response<List<Pos312Department>>.ErrorResult($"GetDepartments hatası: {ex.Message}");
            }
        }

        /// <summary>
        /// GetGroups - Stok gruplarını getirir
        /// POST /api/integration/getgroups
        /// </summary>
        public async Task<Pos312Response<List<Pos312MasterData>>> GetGroupsAsync()
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<List<Pos312MasterData>>.ErrorResult("Authentication hatası");

                // Groups and rayons both deserialize into Pos312MasterData, so any change to that
                // type affects both calls.
                var response = await PostAsync<string, List<Pos312MasterData>>(
                    "api/integration/getgroups", "");

                Logger.Info($"GetGroups: {response.Data?.Count ?? 0} grup getirildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("GetGroups hatası", ex);
                return Pos312Response<List<Pos312MasterData>>.ErrorResult($"GetGroups hatası: {ex.Message}");
            }
        }

        /// <summary>
        /// GetRayons - Stok rayonlarını getirir
        /// POST /api/integration/getrayons
        /// </summary>
        public async Task<Pos312Response<List<Pos312MasterData>>> GetRayonsAsync()
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<List<Pos312MasterData>>.ErrorResult("Authentication hatası");

                var response = await PostAsync<string, List<Pos312MasterData>>(
                    "api/integration/getrayons", "");

                Logger.Info($"GetRayons: {response.Data?.Count ?? 0} rayon getirildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("GetRayons hatası", ex);
                return Pos312Response<List<Pos312MasterData>>.ErrorResult($"GetRayons hatası: {ex.Message}");
            }
        }

        #endregion

        #region Ödeme Tipleri

        /// <summary>
        /// Ödeme tiplerini getirir
        /// POST /api/integration/getpayments
        /// </summary>
        public async Task<Pos312Response<List<Pos312Payment>>> GetPaymentsAsync()
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<List<Pos312Payment>>.ErrorResult("Authentication hatası");

                var response = await PostAsync<string, List<Pos312Payment>>(
                    "api/integration/getpayments", "");

                Logger.Info($"GetPayments: {response.Data?.Count ?? 0} ödeme tipi getirildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("GetPayments hatası", ex);
                return Pos312Response<List<Pos312Payment>>.ErrorResult($"GetPayments hatası: {ex.Message}");
            }
        }

        #endregion

        #region Satışlar

        /// <summary>
        /// Satışları getirir (GetDocuments endpoint'i)
        /// POST /api/integration/getdocuments
        /// </summary>
        public async Task<Pos312Response<List<Pos312Sale>>> GetSalesAsync(DateTime startDate, DateTime endDate)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<List<Pos312Sale>>.ErrorResult("Authentication hatası");

                // Only the date parts are used. Whatever time startDate carries is replaced by
                // 00:00:00 and endDate by 23:59:59, so both end days are covered in full. The
                // anonymous object goes to SimpleJson with properties named start and end.
                var request = new
                {
                    start = startDate.ToString("yyyy-MM-ddT00:00:00"),
                    end = endDate.ToString("yyyy-MM-ddT23:59:59")
                };

                var response = await PostAsync<object, List<Pos312Sale>>(
                    "api/integration/getdocuments", request);

                // Count is 0 for a failed call as well as for an empty result.
                Logger.Info($"GetSales: {response.Data?.Count ?? 0} satış getirildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("GetSales hatası", ex);
                return Pos312Response<List<Pos312Sale>>.ErrorResult($"GetSales hatası: {ex.Message}");
            }
        }

        #endregion

        #region Müşteriler

        /// <summary>
        /// Müşteri ekler
        /// POST /api/integration/addcustomer
        /// </summary>
        public async Task<Pos312Response<bool>> AddCustomerAsync(Pos312Customer customer)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<bool>.ErrorResult("Authentication hatası");

                var response = await PostAsyncSimple<Pos312Customer>(
                    "api/integration/addcustomer", customer);

                // customer.Name is logged as added whenever execution reaches here, even if the
                // server rejected the request. A null customer throws here and is returned as an
                // error.
                Logger.Info($"AddCustomer: {customer.Name} eklendi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("AddCustomer hatası", ex);
                return Pos312Response<bool>.ErrorResult($"AddCustomer hatası: {ex.Message}");
            }
        }

        /// <summary>
        /// ID ile müşteri getirir
        /// POST /api/integration/getcustomerbyid
        /// </summary>
        public async Task<Pos312Response<Pos312Customer>> GetCustomerByIdAsync(Guid customerId)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<Pos312Customer>.ErrorResult("Authentication hatası");

                // The Guid is written in its default hyphenated form inside double quotes, giving
                // a JSON string literal shaped like "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
                // PostAsync sends it unchanged.
                var response = await PostAsync<string, Pos312Customer>(
                    "api/integration/getcustomerbyid", $"\"{customerId}\"");

                Logger.Info($"GetCustomerById: {customerId} getirildi.");
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("GetCustomerById hatası", ex);
                return Pos312Response<Pos312Customer>.ErrorResult($"GetCustomerById hatası: {ex.Message}");
            }
        }

        #endregion

        #region Transfer (Veri Güncelleme Bildirimi)

        /// <summary>
        /// Veri güncelleme bildirimi - Syveza mağazalarına bildirim gönderir
        /// POST /api/integration/addtransfer
        /// </summary>
        public async Task<Pos312Response<bool>> AddTransferAsync(List<int> storeIds, int stockMode = 2,
            bool includeDefination = false, bool includeCustomer = false, bool includeUser = false)
        {
            try
            {
                if (!await EnsureAuthenticatedAsync())
                    return Pos312Response<bool>.ErrorResult("Authentication hatası");

                // The token is ensured before this check, so an empty or null list can still
                // trigger a login request before the error is returned.
                if (storeIds == null || storeIds.Count == 0)
                {
                    Logger.Warning("AddTransfer: Mağaza listesi boş");
                    return Pos312Response<bool>.ErrorResult("Mağaza listesi boş olamaz");
                }

                // For storeIds [3, 7], storeList becomes two objects, storeMasterId 3 and
                // storeMasterId 7, in input order. The flag names, including includeDefination,
                // are the property names handed to SimpleJson, so renaming them here changes the
                // request.
                var requestBody = new
                {
                    includeDefination = includeDefination,
                    includeCustomer = includeCustomer,
                    includeUser = includeUser,
                    stockMode = stockMode,
                    storeList = storeIds.Select(id => new { storeMasterId = id }).ToArray()
                };

                // useAuth: true equals the default and has no effect here, because PostAsyncSimple
                // never checks the token itself.
                var response = await PostAsyncSimple<object>("api/integration/addtransfer", requestBody, useAuth: true);

                if (response.Success)
                {
                    Logger.Info($"AddTransfer: {storeIds.Count} mağazaya güncelleme gönderildi (stock mode: {stockMode})");
                }
                else
                {
                    Logger.Warning($"AddTransfer başarısız: {response.Message}");
                }
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error("AddTransfer hatası", ex);
                return Pos312Response<bool>.ErrorResult($"AddTransfer hatası: {ex.Message}");
            }
        }

        #endregion

        #region HTTP Helpers

        /// <summary>
        /// Generic POST metodu - Request ve Response tipi farklıysa (Pos312Response sarmalayıcı)
        /// </summary>
        private async Task<Pos312Response<TResponse>> PostAsync<TRequest, TResponse>(
            string endpoint, TRequest data, bool useAuth = true) where TResponse : new()
        {
            try
            {
                // Token var mı kontrol et (useAuth=true ise)
                if (useAuth && string.IsNullOrEmpty(_authToken))
                {
                    // With useAuth true and no token, nothing is sent and an error result is
                    // returned. LoginAsync passes false to get past this.
                    Logger.Warning($"POST {endpoint}: Token yok, authentication gerekli");
                    return Pos312Response<TResponse>.ErrorResult("Authentication token bulunamadı");
                }

                string jsonData;
                // These body rules are shared with PostAsyncSimple. Null becomes an empty body,
                // and a string is treated as already-formed JSON and sent unchanged. Anything else
                // goes through SimpleJson.Serialize. A caller wanting a JSON string literal must
                // add the quotes itself, as GetCustomerByIdAsync does.
                if (data == null)
                {
                    jsonData = "";
                }
                else if (data is string text)
                {
                    jsonData = text;
                }
                else
                {
                    jsonData = SimpleJson.Serialize(data);
                }

                // TAM URL'i logla
                string fullUrl = $"{_httpClient.BaseAddress}{endpoint}";

                // BaseAddress always ends in a slash, so this concatenation gives the same address
                // the relative endpoint resolves to below.
                Logger.Info($"?? REQUEST URL: {fullUrl}");
                // Only the login call passes useAuth false, so the bodies are masked in the log
                // for that request alone.
                Logger.Debug($"?? REQUEST JSON: {(useAuth ? jsonData : "***")}");
                
                // Authorization header kontrol & logla
                if (useAuth && !string.IsNullOrEmpty(_authToken))
                {
                    Logger.Debug("?? Authorization: Bearer ***");
                }
                else
                {
                    Logger.Debug($"?? Authorization: None");
                }
                
                var content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                var httpResponse = await _httpClient.PostAsync(endpoint, content);
                var responseContent = await httpResponse.Content.ReadAsStringAsync();

                Logger.Info($"?? RESPONSE Status: {(int)httpResponse.StatusCode} {httpResponse.ReasonPhrase}");
                Logger.Debug($"?? RESPONSE JSON: {(useAuth ? responseContent : "***")}");

                if (httpResponse.IsSuccessStatusCode)
                {
                    // A 2xx reply with no body, or the literal null, is a success carrying
                    // default(TResponse). That value is null for the list and model types, so
                    // callers must handle Data being null even on success; the new() constraint
                    // does not change this.
                    if (string.IsNullOrEmpty(responseContent) || responseContent == "null")
                    {
                        return Pos312Response<TResponse>.SuccessResult(default(TResponse), "İşlem başarılı");
                    }

                    // If SimpleJson throws while parsing, the general catch below turns it into an
                    // error result even though the status was 2xx.
                    var result = SimpleJson.Deserialize<TResponse>(responseContent);
                    return Pos312Response<TResponse>.SuccessResult(result, "İşlem başarılı");
                }
                else
                {
                    // 401 Unauthorized? Detaylı log
                    if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        Logger.Warning($"? 401 UNAUTHORIZED!");
                        Logger.Warning($"   URL: {fullUrl}");
                        var tokenInfo = string.IsNullOrEmpty(_authToken) ? "YOK!" : "***";
                        Logger.Warning($"   Token Preview: {tokenInfo}");
                        Logger.Warning($"   Response: {responseContent}");
                        // Dropping the token makes the next public call log in again; this request
                        // itself is not retried.
                        _authToken = null;
                        _httpClient.DefaultRequestHeaders.Remove("Authorization");
                    }
                    
                    return Pos312Response<TResponse>.ErrorResult(
                        $"HTTP {(int)httpResponse.StatusCode}: {httpResponse.ReasonPhrase}",
                        (int)httpResponse.StatusCode);
                }
            }
            catch (HttpRequestException ex)
            {
                Logger.Error($"HTTP request hatası: {endpoint}", ex);
                return Pos312Response<TResponse>.ErrorResult($"HTTP hatası: {ex.Message}");
            }
            catch (TaskCanceledException ex)
            {
                Logger.Error($"Timeout hatası: {endpoint}", ex);
                return Pos312Response<TResponse>.ErrorResult("İstek zaman aşımına uğradı");
            }
            catch (Exception ex)
            {
                // This catch also takes exceptions such as those from a disposed client or from
                // serialization.
                Logger.Error($"Genel hata: {endpoint}", ex);
                return Pos312Response<TResponse>.ErrorResult($"Hata: {ex.Message}");
            }
        }

        /// <summary>
        /// PostAsync - Response bool ise (HttpResponseMessage olarak dönen)
        /// </summary>
        private async Task<Pos312Response<bool>> PostAsyncSimple<TRequest>(
            string endpoint, TRequest data, bool useAuth = true)
        {
            try
            {
                // Unlike PostAsync, this helper has no token check; the request goes out with
                // whatever default headers the client holds. Every public caller therefore runs
                // EnsureAuthenticatedAsync first.
                string jsonData;
                if (data == null)
                {
                    jsonData = "";
                }
                else if (data is string text)
                {
                    jsonData = text;
                }
                else
                {
                    // SimpleJson ile serialize et
                    jsonData = SimpleJson.Serialize(data);
                }
                
                // The body is logged at debug level whatever useAuth says.
                Logger.Debug($"POST {endpoint}: {jsonData}");
                
                var content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                var httpResponse = await _httpClient.PostAsync(endpoint, content);
                var responseContent = await httpResponse.Content.ReadAsStringAsync();

                Logger.Debug($"Response: {httpResponse.StatusCode} - {responseContent}");
                
                // The reply body is read only for the debug log; any 2xx status yields Data true.
                if (httpResponse.IsSuccessStatusCode)
                {
                    return Pos312Response<bool>.SuccessResult(true, "İşlem başarılı");
                }
                else
                {
                    // 401: token geçersiz, bir sonraki çağrıda yeniden login olunsun
                    if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // This keeps the field and header in step, as in PostAsync, so the next
                        // public call logs in again.
                        _authToken = null;
                        _httpClient.DefaultRequestHeaders.Remove("Authorization");
                    }

                    return Pos312Response<bool>.ErrorResult(
                        $"HTTP {(int)httpResponse.StatusCode}: {httpResponse.ReasonPhrase}",
                        (int)httpResponse.StatusCode);
                }
            }
            catch (HttpRequestException ex)
            {
                Logger.Error($"HTTP request hatası: {endpoint}", ex);
                return Pos312Response<bool>.ErrorResult($"HTTP hatası: {ex.Message}");
            }
            catch (TaskCanceledException ex)
            {
                Logger.Error($"Timeout hatası: {endpoint}", ex);
                return Pos312Response<bool>.ErrorResult("İstek zaman aşımına uğradı");
            }
            catch (Exception ex)
            {
                Logger.Error($"Genel hata: {endpoint}", ex);
                return Pos312Response<bool>.ErrorResult($"Hata: {ex.Message}");
            }
        }

        #endregion

        public void Dispose()
        {
            // After this, calls reach a disposed HttpClient. The resulting exception is caught by
            // the helpers or the public methods and returned as an error result rather than
            // thrown.
            _httpClient?.Dispose();
            Logger.Info("Pos312ApiClient disposed.");
        }
    }
}
