/*
 * Gives the recorder access to documentation templates. It lists where example templates are kept
 * under the session's program data folder and opens templates through an optional template
 * service. When that service is null, both open methods return without doing anything. Exceptions
 * raised while opening are logged rather than passed on.
 */
using NorleZo.Recorder.UI;
using System;
using System.Collections.Generic;
using System.IO;
using log4net;

namespace NorleZo.ArtemiSuite.Recorder
{
    public class DocumentationService : IDocumentationService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DocumentationService));

        private readonly ISessionEnvironment sessionEnvironment;
        private readonly ITemplateDocumentationService templateDocumentationService;


        public DocumentationService(
            ISessionEnvironment sessionEnvironment,
            ITemplateDocumentationService templateDocumentationService)
        {
            this.sessionEnvironment = sessionEnvironment;
            this.templateDocumentationService = templateDocumentationService;
        }

        public IEnumerable<string> GetExampleTemplateLocations()
        {
            // Each call returns a new list with one entry, the Documentation subfolder of
            // ProgramData.
            return new List<string>()
            {
                Path.Combine(sessionEnvironment.ProgramData, "Documentation")
            };
        }

        public void OpenTemplate()
        {
            if (this.templateDocumentationService == null)
            {
                return;
            }

            try
            {
                this.templateDocumentationService.Open();
            }
            catch (Exception e)
            {
                logger.Error("Opening the documentation template failed", e);
            }
        }

        public void OpenTemplateFrom(NorleZo.Documentation.Items.DocumentationItem documentationItem)
        {
            if (this.templateDocumentationService == null)
                return;
            try
            {
                // The clone is renamed and opened, so the caller's item keeps its own name. If
                // Clone does not return a DocumentationItem, nothing is opened.
                var clone = documentationItem.Clone() as NorleZo.Documentation.Items.DocumentationItem;
                if (clone != null)
                {
                    // For example, a root entity named Engine gives the name "Engine Documentation
                    // Template".
                    clone.Name = clone.RootEntity.Name + " Documentation Template";
                    this.templateDocumentationService.OpenFromDocumentationItem(clone);
                }
            }
            catch (Exception e)
            {
                logger.Error("Opening a documentation template from a documentation item failed", e);
            }
        }


    }
}
