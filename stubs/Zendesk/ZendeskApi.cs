// Stand-in for the ZendeskApi_v2 support-ticket client: it keeps the uploads and tickets it is
// sent, in this process, and answers with their ids; nothing goes over the network.
using System.Collections.Generic;
using ZendeskApi_v2.Models.Shared;
using ZendeskApi_v2.Models.Tickets;

namespace ZendeskApi_v2
{
    public class ZendeskApi
    {
        public ZendeskApi(string subdomain, string user, string password, string apiToken)
        {
            Attachments = new Requests.Attachments();
            Tickets = new Requests.Tickets();
        }

        public Requests.Attachments Attachments { get; }

        public Requests.Tickets Tickets { get; }
    }
}

namespace ZendeskApi_v2.Requests
{
    public class Attachments
    {
        /// <summary>Every file uploaded in this process, in order.</summary>
        public static readonly List<ZenFile> Uploaded = new List<ZenFile>();

        public Upload UploadAttachment(ZenFile file)
        {
            Uploaded.Add(file);
            return new Upload { Token = "upload-" + Uploaded.Count };
        }
    }

    public class Tickets
    {
        /// <summary>Every ticket created in this process, in order.</summary>
        public static readonly List<Ticket> Created = new List<Ticket>();

        public Ticket CreateTicket(Ticket ticket)
        {
            Created.Add(ticket);
            ticket.Id = Created.Count;
            return ticket;
        }
    }
}

namespace ZendeskApi_v2.Models.Shared
{
    public class ZenFile
    {
        public string ContentType { get; set; }
        public string FileName { get; set; }
        public byte[] FileData { get; set; }
    }

    public class Upload
    {
        public string Token { get; set; }
    }
}

namespace ZendeskApi_v2.Models.Tickets
{
    public class Ticket
    {
        public long? Id { get; set; }
        public Requester Requester { get; set; }
        public string Subject { get; set; }
        public string Priority { get; set; }
        public Comment Comment { get; set; }
    }

    public class Requester
    {
        public string Email { get; set; }
        public string Name { get; set; }
    }

    public class Comment
    {
        public string Body { get; set; }
        public bool Public { get; set; }
        public List<string> Uploads { get; set; }
    }
}
