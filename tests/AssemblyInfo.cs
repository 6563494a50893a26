// The jobs under test keep their settings in static state (DataHelper's data folder, the signed-in
// Linker, ServerConfiguration's path, the stand-ins' environment settings): run the tests one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
