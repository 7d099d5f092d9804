/*
 * Groups the JSMethod, JSDescription and JSParameter attributes gathered for one method.
 */
using System.Collections.Generic;
using Gartetro.Core;

namespace Gartetro.Models
{
    public class AvailableMethodsModel
    {
        public JSMethodAttribute Method { get; set; }
        public JSDescriptionAttribute Description { get; set; }
        public List<JSParameterAttribute> Parameters { get; set; }
    }
}
