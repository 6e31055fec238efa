/*
 * Maps operation elements to scan operation objects by their local name, and rejects any
 * environment that is not a scan execution environment. GetOperation checks the environment type
 * and casts it once. It then builds the matching operation from the element and the scan
 * environment, and returns null for names it does not know. GetFunction makes the same environment
 * check but supplies no functions, so it returns null for every prefix and name.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    public class ExtensionFactory : IExtensionFactory
    {
        #region Constructor

        public ExtensionFactory()
		{
        }

		#endregion

        #region IExtensionFactory Members

        public Operation GetOperation(XmlElement domElement, XsrExecutionEnvironment xsree)
        {
            // The exact type comparison rejects subclasses of ScanXsrExecutionEnvironment too,
            // which guarantees the cast below cannot fail.
            if (xsree.GetType() != typeof(ScanXsrExecutionEnvironment))
            {
                throw new XsrDynamicException("Scan operations must be used with a scan execution environment");
            }
            ScanXsrExecutionEnvironment scanXsree = (ScanXsrExecutionEnvironment)xsree;

            switch (domElement.LocalName)
            {
				case "add-link":
					return new AddLinkOperation(domElement, scanXsree);
                case "remove-link":
                    return new RemoveLinkOperation(domElement, scanXsree);
                case "set-display-name":
                    return new SetDisplayNameOperation(domElement, scanXsree);
                case "set-is-custom-error-page":
                    return new SetIsCustomErrorPageOperation(domElement, scanXsree);
                // Both last-modified names build the same class; its constructor reads the local
                // name again to choose string or numeric parsing.
                case "set-last-modified-from-numeric":
                    return new SetLastModifiedOperation(domElement, scanXsree);
                case "set-last-modified-from-string":
                    return new SetLastModifiedOperation(domElement, scanXsree);
                case "set-page-function":
                    return new SetPageFunctionOperation(domElement, scanXsree);
				case "set-cookie":
					return new SetCookieOperation(domElement, scanXsree);
				case "update-link":
					return new UpdateLinkOperation(domElement, scanXsree);
                default:
                    // Unknown element names give null instead of an exception.
                    return null;
            }
        }

        public IXsltContextFunction GetFunction(String prefix, String name, XPathResultType[] ArgTypes, XsrExecutionEnvironment xsree)
        {
            if (xsree.GetType() != typeof(ScanXsrExecutionEnvironment))
            {
                throw new XsrDynamicException("Scan functions must be used with a scan execution environment");
            }

            return null;
        }

        #endregion
    }
}
