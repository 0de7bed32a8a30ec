/*
 * Lets a page edit a URL one part at a time and shows validation errors for each part and for the
 * whole URL. Each part setter writes its value into the shared bcUrl object and asks bcUrl to
 * validate that part. It then publishes an Invalid flag and a localized Error text for the part,
 * and finally assigns bcUrl.ToString() to Url. The Url setter then reads bcUrl's overall validity
 * to set UrlInvalid and UrlError. Every message comes from LocalizeError, which maps UrlErrorCode
 * values to resource strings.
 */
using System.Collections.Generic;
using Microsoft.Windows.ApplicationModel.Resources;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base;

namespace SytaNia.Desktop.Reunion.Pages
{
    /// <summary>
    /// Derives from BaseViewModel for NotifyPropertyChanged, which each public property raises so
    /// bound controls refresh.
    /// </summary>
    public class SimplifiedUrlModel : BaseViewModel
    {
        /// <summary>
        /// Created in the constructor before any property is assigned. Every part setter reads or
        /// writes it, so it must exist before the first setter runs.
        /// </summary>
        BusinessCentralUrl bcUrl;

        private SettingsConfigSecurityStandard securityStandard;
        public SettingsConfigSecurityStandard SecurityStandard { get => securityStandard; set
            {
                if (securityStandard != value)
                {
                    securityStandard = value;
                    // Any standard other than Https falls back to the "http" scheme.
                    bcUrl.Scheme = securityStandard == SettingsConfigSecurityStandard.Https ? "https" : "http";
                    NotifyPropertyChanged(nameof(SecurityStandard));
                    // The URL is rebuilt only when the standard actually changes. Unlike the other
                    // part setters, assigning the same value here does nothing at all.
                    Url = bcUrl.ToString();
                }
            } 
        }

        private string url = string.Empty;
        /// <summary>
        /// Only the text is stored. It is never parsed back into bcUrl, so the part properties are
        /// not updated from it. Validation runs on every assignment, even when the text is
        /// unchanged.
        /// </summary>
        public string Url { get => url; set 
            {
                if (url != value)
                {
                    url = value;
                    NotifyPropertyChanged(nameof(Url));
                }
                if (!bcUrl.IsValid)
                {
                    var errors = new List<string>();
                    foreach (UrlErrorCode error in bcUrl.Errors)
                    {
                        errors.Add(LocalizeError(error));
                    }
                    // For example, errors MissingHost and MissingPath give the two localized
                    // messages joined by a comma and a space.
                    UrlError = string.Join(", ", errors);
                    UrlInvalid = true;
                }
                else
                {
                    // A null, empty or whitespace-only URL that bcUrl reports as valid is still
                    // treated as incomplete. Host and path are flagged, and so is tenant when
                    // IsSaas is true.
                    if (string.IsNullOrEmpty(url?.Trim()))
                    {
                        // These assign the backing fields, not the properties, so no change
                        // notification is raised for the part errors here; only UrlInvalid and
                        // UrlError notify.
                        computerNameError = LocalizeError(UrlErrorCode.MissingHost);
                        computerNameInvalid = true;
                        instanceNameError = LocalizeError(UrlErrorCode.MissingPath);
                        instanceNameInvalid = true;

                        var errorList = new List<string> { computerNameError, instanceNameError };
                        if (IsSaas)
                        {
                            tenantError = LocalizeError(UrlErrorCode.MissingTenant);
                            tenantInvalid = true;
                            errorList.Add(tenantError);
                        }

                        UrlInvalid = true;

                        UrlError = string.Join(", ", errorList);
                    }
                    else
                    {
                        UrlError = null;
                        UrlInvalid = false;
                    }
                }
                // The full-url check runs last and sets UrlInvalid on its own. The flag set in the
                // branches above is replaced, and UrlError follows it.
                bcUrl.ValidateFullUrl();
                // This replaces the results of the branches above, so a blank URL stays flagged
                // only if ValidateFullUrl leaves bcUrl invalid.
                UrlInvalid = !bcUrl.IsValid;  
                // When the URL is valid, any earlier message is cleared. When it is invalid, a
                // message built above is kept, and only an empty one is replaced by bcUrl's own
                // errors.
                if (!UrlInvalid)
                    UrlError = null;
                else if (string.IsNullOrEmpty(UrlError))
                    UrlError = string.Join(", ", bcUrl.Errors.Select(LocalizeError));
            }
        }

        private bool urlInvalid;
        /// <summary>
        /// The Invalid and Error setters notify on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool UrlInvalid { get => urlInvalid; set { urlInvalid = value; NotifyPropertyChanged(nameof(UrlInvalid)); } }

        private string urlError;
        public string UrlError { get => urlError; set { urlError = value; NotifyPropertyChanged(nameof(UrlError)); } }

        private string computerName = string.Empty;
        /// <summary>
        /// The value is written into bcUrl.Host only when it changes. The host check and the Url
        /// rebuild still run on every assignment, so reassigning the same value refreshes its error
        /// state.
        /// </summary>
        public string ComputerName { 
            get => computerName; set
            {
                if (computerName != value)
                {
                    computerName = value;
                    bcUrl.Host = value;
                    NotifyPropertyChanged(nameof(ComputerName));
                }
                bcUrl.ValidateHost();
                // nameof yields "Host", which is the key passed to GetStatus.
                var status = bcUrl.GetStatus(nameof(bcUrl.Host));
                ComputerNameInvalid = !status.IsValid;
                ComputerNameError = status.IsValid ? null : LocalizeError(status.UrlErrorCode);
                // Rebuilding Url last makes the whole-URL checks run after the host check.
                Url = bcUrl.ToString();
            } 
        }
        private bool computerNameInvalid;
        public bool ComputerNameInvalid { get => computerNameInvalid; set { computerNameInvalid = value; NotifyPropertyChanged(nameof(ComputerNameInvalid)); } }

        private string computerNameError;
        public string ComputerNameError { get => computerNameError; set { computerNameError = value; NotifyPropertyChanged(nameof(ComputerNameError)); } }

        private bool isSaas;
        public bool IsSaas 
        {
            get => isSaas; set
            {
                if (isSaas != value)
                {
                    isSaas = value;
                    bcUrl.IsSaas = value;
                    NotifyPropertyChanged(nameof(IsSaas));
                }
                // Reruns the tenant check after bcUrl.IsSaas is updated. TenantInvalid and
                // TenantError are shared with the Tenant setter, so whichever of the two ran last
                // decides them.
                bcUrl.ValidateTenant();
                var status = bcUrl.GetStatus(nameof(bcUrl.Tenant));
                TenantInvalid = !status.IsValid;
                TenantError = status.IsValid ? null : LocalizeError(status.UrlErrorCode);
                Url = bcUrl.ToString();
            }
        }


        private string port = string.Empty;
        /// <summary>
        /// Held as text, like bcUrl.Port, so the number check happens in ValidatePort and not at
        /// assignment.
        /// </summary>
        public string Port 
        {
            get => port; set
            {
                if (port != value)
                {
                    port = value;
                    bcUrl.Port = value;
                    NotifyPropertyChanged(nameof(Port));
                }
                bcUrl.ValidatePort();
                var status = bcUrl.GetStatus(nameof(bcUrl.Port));
                PortInvalid = !status.IsValid;
                PortError = status.IsValid ? null : LocalizeError(status.UrlErrorCode);
                Url = bcUrl.ToString();
            }
        }

        private bool portInvalid;
        public bool PortInvalid { get => portInvalid; set { portInvalid = value; NotifyPropertyChanged(nameof(PortInvalid)); } }

        private string portError;
        public string PortError { get => portError; set { portError = value; NotifyPropertyChanged(nameof(PortError)); } }

        private string instanceName = string.Empty;
        /// <summary>
        /// Maps to bcUrl.Path. Its errors use the environment-name resource strings in
        /// LocalizeError.
        /// </summary>
        public string InstanceName
        {
            get => instanceName; set
            {
                if (instanceName != value)
                {
                    instanceName = value;
                    bcUrl.Path = value;
                    NotifyPropertyChanged(nameof(InstanceName));
                }
                bcUrl.ValidatePath();
                var status = bcUrl.GetStatus(nameof(bcUrl.Path));
                InstanceNameInvalid = !status.IsValid;
                InstanceNameError = status.IsValid ? null : LocalizeError(status.UrlErrorCode);
                Url = bcUrl.ToString();
            }
        }
        private bool instanceNameInvalid;
        public bool InstanceNameInvalid { get => instanceNameInvalid; set { instanceNameInvalid = value; NotifyPropertyChanged(nameof(InstanceNameInvalid)); } }

        private string instanceNameError;
        public string InstanceNameError { get => instanceNameError; set { instanceNameError = value; NotifyPropertyChanged(nameof(InstanceNameError)); } }

        private string company = string.Empty;
        /// <summary>
        /// Company and Page have no check of their own and no error properties. They only rebuild
        /// Url, which reruns the whole-URL checks.
        /// </summary>
        public string Company
        {
            get => company; set
            {
                if (company != value)
                {
                    company = value;
                    bcUrl.Company = value;
                    NotifyPropertyChanged(nameof(Company));
                }
                Url = bcUrl.ToString();
            }
        }

        private bool tenantInvalid;
        public bool TenantInvalid { get => tenantInvalid; set { tenantInvalid = value; NotifyPropertyChanged(nameof(TenantInvalid)); } }


        private string tenantError;
        public string TenantError { get => tenantError; set { tenantError = value; NotifyPropertyChanged(nameof(TenantError)); } }

        private string page = string.Empty;
        public string Page
        {
            get => page; set
            {
                if (page != value)
                {
                    page = value;
                    bcUrl.Page = value;
                    NotifyPropertyChanged(nameof(Page));
                }
                Url = bcUrl.ToString();
            }
        }

        private string tenant = string.Empty;
        /// <summary>
        /// Writes bcUrl.Tenant and runs the same tenant check and error update as the IsSaas
        /// setter.
        /// </summary>
        public string Tenant
        {
            get => tenant; set
            {
                if (tenant != value)
                {
                    tenant = value;
                    bcUrl.Tenant = value;
                    NotifyPropertyChanged(nameof(Tenant));
                }
                bcUrl.ValidateTenant();
                var status = bcUrl.GetStatus(nameof(bcUrl.Tenant));
                TenantInvalid = !status.IsValid;
                TenantError = status.IsValid ? null : LocalizeError(status.UrlErrorCode);
                Url = bcUrl.ToString();
            }
        }

        private string otherSettings = string.Empty;
        /// <summary>
        /// Follows the same pattern as the other checked parts: write on change, then always
        /// validate, publish the status and rebuild Url.
        /// </summary>
        public string OtherSettings
        {
            get => otherSettings; set
            {
                if (otherSettings != value)
                {
                    otherSettings = value;
                    bcUrl.OtherSettings = value;
                    NotifyPropertyChanged(nameof(OtherSettings));
                }
                bcUrl.ValidateOtherSettings();
                var status = bcUrl.GetStatus(nameof(bcUrl.OtherSettings));
                OtherSettingsInvalid = !status.IsValid;
                OtherSettingsError = status.IsValid ? null : LocalizeError(status.UrlErrorCode);
                Url = bcUrl.ToString();
            }
        }

        private bool otherSettingsInvalid;
        public bool OtherSettingsInvalid { get => otherSettingsInvalid; set { otherSettingsInvalid = value; NotifyPropertyChanged(nameof(OtherSettingsInvalid)); } }

        private string otherSettingsError;
        public string OtherSettingsError { get => otherSettingsError; set { otherSettingsError = value; NotifyPropertyChanged(nameof(OtherSettingsError)); } }

        /// <summary>
        /// Parses the url through BusinessCentralUrl, then pushes each parsed part back through its
        /// setter so that every part is validated and its error properties are set.
        /// </summary>
        public SimplifiedUrlModel(string url, bool isSaas = false)
        {
            bcUrl = new BusinessCentralUrl(url, isSaas);
            // Each of these assignments also rebuilds Url. Url therefore ends up as
            // bcUrl.ToString() of the parsed parts rather than the raw url argument.
            ComputerName = bcUrl.Host;
            Port = bcUrl.Port;
            Tenant = bcUrl.Tenant;
            Company = bcUrl.Company;
            Page = bcUrl.Page;
            InstanceName = bcUrl.Path;
            OtherSettings = bcUrl.OtherSettings;
            // Set through the field, so bcUrl's parsed scheme is not rewritten and no notification
            // or Url rebuild happens. Any scheme other than exactly "https" maps to Http.
            securityStandard = bcUrl.Scheme == ("https") ? SettingsConfigSecurityStandard.Https : SettingsConfigSecurityStandard.Http;
            // Assigned last. Because the field starts false, passing false raises no notification,
            // but the tenant check and the Url rebuild still run.
            IsSaas = isSaas;
            // For a null, empty or whitespace url the combined validation is skipped, and the
            // per-part results set above remain.
            if (!string.IsNullOrEmpty(url?.Trim()))
            {
                bcUrl.RunAllValidations();
            }
        }

        /// <summary>
        /// Maps a <see cref="UrlErrorCode"/> to its localized user-facing message string.
        /// </summary>
        /// <param name="code">The stable, non-localized error identifier.</param>
        /// <returns>The locale-specific error message, or <see cref="string.Empty"/> if no entry is found.</returns>
        public static string LocalizeError(UrlErrorCode code)
        {
            // A new loader is created on each call.
            var resourceLoader = new ResourceLoader();
            // Any code without an arm here falls to the default and yields an empty string. That
            // empty string still takes a slot in the Url setter's comma-joined list.
            return code switch
            {
                UrlErrorCode.MissingHost => resourceLoader.GetString("SimplifiedUrl_Error_MissingComputerName"),
                UrlErrorCode.InvalidHost => resourceLoader.GetString("SimplifiedUrl_Error_ComputerNameContainsInvalidCharacters"),
                UrlErrorCode.MissingPath => resourceLoader.GetString("SimplifiedUrl_Error_MissingEnvironmentName"),
                UrlErrorCode.InvalidPath => resourceLoader.GetString("SimplifiedUrl_Error_EnvironmentNameContainsInvalidCharacters"),
                UrlErrorCode.MissingTenant => resourceLoader.GetString("SimplifiedUrl_Error_MissingSaasTenant"),
                UrlErrorCode.InvalidPort => resourceLoader.GetString("SimplifiedUrl_Error_PortIsNotValidNumber"),
                UrlErrorCode.InvalidOtherSettings => resourceLoader.GetString("SimplifiedUrl_Error_OtherSettingsFormat"),
                UrlErrorCode.InvalidScheme => resourceLoader.GetString("SimplifiedUrl_Error_MissingInternetProtocol"),
                UrlErrorCode.Empty => resourceLoader.GetString("SimplifiedUrl_Error_UrlIsRequired"),
                UrlErrorCode.InvalidFormat => resourceLoader.GetString("SimplifiedUrl_Error_InvalidUrlFormat"),
                _ => string.Empty
            };
        }
    }
}
