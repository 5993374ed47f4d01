// Part of the stand-in for KactusDiscovery: Mono's formatter drops an operation's
// [ServiceKnownType] on synchronous operations, so each serializer is handed the operation's own
// known types. Used at both ends of the channel.
namespace KactusDiscovery {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel.Description;
    
    
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior {
        
        private OperationDescription operation;
        
        public KnownTypesBehavior(OperationDescription operation) : base(operation) {
            this.operation = operation;
        }
        
        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes) {
            return base.CreateSerializer(type, name, ns, operation.KnownTypes);
        }
        
        public static void Apply(ContractDescription contract) {
            foreach (OperationDescription operation in contract.Operations) {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation));
            }
        }
    }
}
