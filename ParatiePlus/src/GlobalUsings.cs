global using System;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using System.Windows.Documents;
global using System.Windows.Media; 
