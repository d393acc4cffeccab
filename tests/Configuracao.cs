using Xunit;

// Os testes usam o estado estático do servidor (Comp_*), as mesmas portas e os mesmos serviços: um de cada vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
