namespace Ralsatra.ApplicationFramework.NH.Persistence.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.6.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class ErrorMessages {
        
        private static System.Resources.ResourceManager _resourceManager;
        
        private static object _internalSyncObject;
        
        private static System.Globalization.CultureInfo _resourceCulture;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ErrorMessages() {
        }
        public static object InternalSyncObject {
            get {
                if ((_internalSyncObject == null)) {
                    System.Threading.Interlocked.CompareExchange(ref _internalSyncObject, new object(), null);
                }
                return _internalSyncObject;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((_resourceManager == null)) {
                    System.Threading.Monitor.Enter(InternalSyncObject);
                    try {
                        if ((_resourceManager == null)) {
                            System.Threading.Interlocked.Exchange(ref _resourceManager, new System.Resources.ResourceManager("Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages", typeof(ErrorMessages).Assembly));
                        }
                    }
                    finally {
                        System.Threading.Monitor.Exit(InternalSyncObject);
                    }
                }
                return _resourceManager;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return _resourceCulture;
            }
            set {
                _resourceCulture = value;
            }
        }
        
        /// <summary>Looks up a localized string similar to The database server connection is lost..</summary>
        public static string DbConnectionLost_Exception {
            get {
                return ResourceManager.GetString("DbConnectionLost_Exception", _resourceCulture);
            }
        }
        
        /// <summary>Looks up a localized string similar to Another user has modified the entity {0} (with ID: {1}).
        ///This entity was modified after it was loaded.
        ///To avoid this problem, please edit the entity right after it is loaded and without tabbing out of an edit field or saving the entity.
        ///If necessary, copy/paste any unsaved changes before refreshing. .</summary>
        public static string OptimisticLockError_Exception {
            get {
                return ResourceManager.GetString("OptimisticLockError_Exception", _resourceCulture);
            }
        }
        
        /// <summary>Looks up a localized string similar to File {0} not found..</summary>
        public static string Persistence_FileNotFound {
            get {
                return ResourceManager.GetString("Persistence_FileNotFound", _resourceCulture);
            }
        }
        
        /// <summary>Looks up a localized string similar to The following error occurred while opening a session with a database..</summary>
        public static string PersistenceError_Exception {
            get {
                return ResourceManager.GetString("PersistenceError_Exception", _resourceCulture);
            }
        }

        public class ResourceNames {
            
            public const string DbConnectionLost_Exception = "DbConnectionLost_Exception";
            
            public const string OptimisticLockError_Exception = "OptimisticLockError_Exception";
            
            public const string Persistence_FileNotFound = "Persistence_FileNotFound";
            
            public const string PersistenceError_Exception = "PersistenceError_Exception";
        }

        public class MessageKeys
        {
            private static global::Ralsatra.ApplicationFramework.Internationalization.MessageKey _DbConnectionLost_Exception;
            private static global::Ralsatra.ApplicationFramework.Internationalization.MessageKey _OptimisticLockError_Exception;
            private static global::Ralsatra.ApplicationFramework.Internationalization.MessageKey _Persistence_FileNotFound;
            private static global::Ralsatra.ApplicationFramework.Internationalization.MessageKey _PersistenceError_Exception;

            /// <summary>Looks up a localized message key similar to The database server connection is lost..</summary>
            public static global::Ralsatra.ApplicationFramework.Internationalization.MessageKey DbConnectionLost_Exception
            {
                get
                {
                    return _DbConnectionLost_Exception;
                }
            }
            
            /// <summary>Looks up a localized message key similar to Another user has modified the entity {0} (with ID: {1}).
            ///This entity was modified after it was loaded.
            ///To avoid this problem, please edit the entity right after it is loaded and without tabbing out of an edit field or saving the entity.
            ///If necessary, copy/paste any unsaved changes before refreshing. .</summary>
            public static global::Ralsatra.ApplicationFramework.Internationalization.MessageKey OptimisticLockError_Exception
            {
                get
                {
                    return _OptimisticLockError_Exception;
                }
            }
            
            /// <summary>Looks up a localized message key similar to File {0} not found..</summary>
            public static global::Ralsatra.ApplicationFramework.Internationalization.MessageKey Persistence_FileNotFound
            {
                get
                {
                    return _Persistence_FileNotFound;
                }
            }
            
            /// <summary>Looks up a localized message key similar to The following error occurred while opening a session with a database..</summary>
            public static global::Ralsatra.ApplicationFramework.Internationalization.MessageKey PersistenceError_Exception
            {
                get
                {
                    return _PersistenceError_Exception;
                }
            }

            static MessageKeys()
            {
                _DbConnectionLost_Exception = new global::Ralsatra.ApplicationFramework.Internationalization.MessageKey(global::Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages.ResourceManager, "DbConnectionLost_Exception", 1180001);
                _OptimisticLockError_Exception = new global::Ralsatra.ApplicationFramework.Internationalization.MessageKey(global::Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages.ResourceManager, "OptimisticLockError_Exception", 1180002);
                _Persistence_FileNotFound = new global::Ralsatra.ApplicationFramework.Internationalization.MessageKey(global::Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages.ResourceManager, "Persistence_FileNotFound", 1180000);
                _PersistenceError_Exception = new global::Ralsatra.ApplicationFramework.Internationalization.MessageKey(global::Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages.ResourceManager, "PersistenceError_Exception", 1180006);
            }
        }
    }
}
