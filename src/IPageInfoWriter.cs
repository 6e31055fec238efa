using System;

namespace Ralvelia.XsrScanOps
{
    /// <summary>
    /// Receives what the scan operations read from a crawled page; the scanner that loads the
    /// operations implements it.
    /// </summary>
    public interface IPageInfoWriter
    {
        void AddLink(string uri, string postData, string postDataContentType, string baseUri);

        void RemoveLink(uint id);

        void UpdateLink(uint id, string uri);

        void SetDisplayName(string name, int priority);

        void SetUrlIsCustomErrorPage(bool isCustomErrorPage);

        void SetLastModified(int year, int month, int day, int hour, int minute, int second);

        void SetPageFunction(string function);

        void SetCookie(string uri, string cookie);
    }
}
