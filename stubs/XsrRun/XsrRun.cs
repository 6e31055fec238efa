// Stand-in for the XSR runtime that loads the scan operations: only the members that src/ and
// example/ call, written from those callers.
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Ralvelia.XsrRun
{
    /// <summary>
    /// The environment a rules document runs in; a plain instance is not a scan environment.
    /// </summary>
    public class XsrExecutionEnvironment
    {
    }

    public interface IExtensionFactory
    {
        Operation GetOperation(XmlElement domElement, XsrExecutionEnvironment xsree);

        IXsltContextFunction GetFunction(String prefix, String name, XPathResultType[] ArgTypes, XsrExecutionEnvironment xsree);
    }

    /// <summary>
    /// One rule element's operation.
    /// </summary>
    public abstract class Operation
    {
        protected XmlElement domElement;

        protected Operation(XmlElement domElement)
        {
            this.domElement = domElement;
        }

        public abstract void Execute(XsrRuntime xsrr);
    }

    public class XsrDynamicException : Exception
    {
        private string operationName;

        public XsrDynamicException(string message)
            : base(message)
        {
        }

        public XsrDynamicException(string message, Exception inner, string operationName)
            : base(message, inner)
        {
            this.operationName = operationName;
        }

        public string OperationName
        {
            get { return this.operationName; }
        }
    }

    /// <summary>
    /// Evaluates the rules' XPath expressions against the page being scanned.
    /// </summary>
    public class XsrRuntime
    {
        private IXPathNavigable page;

        public XsrRuntime(IXPathNavigable page)
        {
            this.page = page;
        }

        /// <summary>
        /// Returns XPath's own result: string, double, bool or XPathNodeIterator. Prefixes are
        /// resolved from the namespaces in scope on the rule element.
        /// </summary>
        public object EvaluateXPath(XmlElement ruleElement, string expression)
        {
            XmlNamespaceManager namespaces = new XmlNamespaceManager(new NameTable());
            foreach (var ns in ruleElement.CreateNavigator().GetNamespacesInScope(XmlNamespaceScope.ExcludeXml))
            {
                namespaces.AddNamespace(ns.Key, ns.Value);
            }
            return this.page.CreateNavigator().Evaluate(XPathExpression.Compile(expression, namespaces));
        }

        /// <summary>
        /// The XPath string value of a result; an empty node set gives "".
        /// </summary>
        public static string XPathResultToString(object result)
        {
            if (result is XPathNodeIterator)
            {
                XPathNodeIterator nodes = ((XPathNodeIterator)result).Clone();
                return nodes.MoveNext() ? nodes.Current.Value : "";
            }
            if (result is bool)
            {
                return (bool)result ? "true" : "false";
            }
            if (result is double)
            {
                return ((double)result).ToString(CultureInfo.InvariantCulture);
            }
            return (string)result;
        }
    }
}
