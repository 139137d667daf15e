/*
 * Callback signature that looks up a service object by its type.
 */
using System;

namespace Ralvatix.Reporting.Designer.Controls
{
    internal delegate object GetServiceHandler(Type serviceType);
}
