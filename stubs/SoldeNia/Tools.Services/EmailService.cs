// Stand-in for the maker's SoldeNiaTools.Services: the client of the maker's e-mail relay, a cloud
// service not rebuilt here. The program creates it at start-up; it sends nothing.
using System;

namespace SoldeNiaTools.Services
{
    public class EmailService
    {
        public EmailService(Uri relay, string key)
        {
        }
    }
}
