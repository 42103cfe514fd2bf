/*
 * Models the login reply, mapped from snake_case JSON: an auth token, the customer GUID, an expiry
 * as a tick count, and a list of token errors.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DalriRa.Services.Authentication.DTOs
{
    public class LoginResponseDto
    {
        public LoginResponseDto()
        {
            // Creating Errors, and its Token list, up front lets callers read Errors.Token without
            // null checks when the reply omits errors.
            this.Errors = new Errors();
        }

        [JsonProperty("authtoken")]
        public string Authtoken { get; set; }

        [JsonProperty("cust_guid")]
        public Guid CustGuid { get; set; }

        [JsonProperty("expire_time_ticks")]
        public long ExpireTimeTicks { get; set; }

        [JsonProperty("errors")]
        public Errors Errors { get; set; }
    }

    public class Errors
    {
        public Errors()
        {
            this.Token = new List<string>();
        }

        [JsonProperty("token")]
        public List<string> Token { get; set; }
    }
}
