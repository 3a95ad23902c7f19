using Xunit;

// PersistenceProperty, EntityCtl and the registry are shared by the whole process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
