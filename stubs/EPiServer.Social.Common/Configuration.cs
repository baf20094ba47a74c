/*
 * Replacement for the maker's client configuration (EPiServer.Social.Common.Rest.Configuration),
 * which can't be had here: the "episerver.social" section of the application's config file, and
 * the SocialOptions bound from Microsoft.Extensions.Configuration. The section reads:
 *   <episerver.social>
 *     <authentication applicationId="..." secret="..." />
 *     <settings timeout="30" />
 *     <endpoints><add name="Comments" value="http://127.0.0.1:5080/" /></endpoints>
 *   </episerver.social>
 * declared in configSections with the type
 * "EPiServer.Social.Common.Rest.Configuration.SocialConfiguration, EPiServer.Social.Common".
 */
using System.Configuration;

namespace EPiServer.Social.Common.Rest.Configuration
{
    public class SocialConfiguration : ConfigurationSection
    {
        public const string SectionName = "episerver.social";

        /// <summary>
        /// Reads the section; a missing or malformed one throws ConfigurationErrorsException.
        /// </summary>
        public static SocialConfiguration Load()
        {
            var section = ConfigurationManager.GetSection(SectionName) as SocialConfiguration;
            if (section == null)
            {
                throw new ConfigurationErrorsException("The '" + SectionName + "' section is missing from the application configuration.");
            }

            return section;
        }

        [ConfigurationProperty("authentication", IsRequired = true)]
        public SocialAuthenticationConfigurationElement Authentication
        {
            get { return (SocialAuthenticationConfigurationElement)this["authentication"]; }
        }

        [ConfigurationProperty("settings", IsRequired = true)]
        public SocialSettingsConfigurationElement Settings
        {
            get { return (SocialSettingsConfigurationElement)this["settings"]; }
        }

        [ConfigurationProperty("endpoints", IsRequired = true)]
        public SocialEndpointConfigurationCollection Endpoints
        {
            get { return (SocialEndpointConfigurationCollection)this["endpoints"]; }
        }

        public SocialEndpointConfigurationElement GetEndpoint(string name)
        {
            var endpoint = (SocialEndpointConfigurationElement)Endpoints.Get(name);
            if (endpoint == null)
            {
                throw new ConfigurationErrorsException("No endpoint named '" + name + "' is configured.");
            }

            return endpoint;
        }
    }

    public class SocialAuthenticationConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("applicationId", IsRequired = true)]
        public string ApplicationId
        {
            get { return (string)this["applicationId"]; }
        }

        [ConfigurationProperty("secret", IsRequired = true)]
        public string Secret
        {
            get { return (string)this["secret"]; }
        }
    }

    public class SocialSettingsConfigurationElement : ConfigurationElement
    {
        /// <summary>
        /// In seconds.
        /// </summary>
        [ConfigurationProperty("timeout", IsRequired = true, DefaultValue = 1)]
        [IntegerValidator(MinValue = 1)]
        public int Timeout
        {
            get { return (int)this["timeout"]; }
        }
    }

    public class SocialEndpointConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get { return (string)this["value"]; }
        }
    }

    public class SocialEndpointConfigurationCollection : ConfigurationElementCollection
    {
        public ConfigurationElement Get(string name)
        {
            return BaseGet(name);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new SocialEndpointConfigurationElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((SocialEndpointConfigurationElement)element).Name;
        }
    }

    /// <summary>
    /// Bound from the "Episerver:SocialOptions" configuration section.
    /// </summary>
    public class SocialOptions
    {
        public SocialEndPointOptions EndPoints { get; set; } = new SocialEndPointOptions();
        public SocialSettingsOptions Settings { get; set; } = new SocialSettingsOptions();
    }

    public class SocialEndPointOptions
    {
        public string Comments { get; set; }
    }

    public class SocialSettingsOptions
    {
        /// <summary>
        /// In seconds.
        /// </summary>
        public int TimeOut { get; set; }
    }
}
